// Stand-in for UnityEngine's LocationService and LocationInfo (Unity engine, not available here): there is no
// GPS here. The service is off unless the host turns it on (isEnabledByUser, lastData); Start then runs it at
// once, and Start on a service the user has not enabled fails, as Unity reports it.
namespace UnityEngine
{
    public struct LocationInfo
    {
        float m_Latitude;
        float m_Longitude;

        // Stand-in only: the host builds the fix the service reports.
        public LocationInfo(float latitude, float longitude) { m_Latitude = latitude; m_Longitude = longitude; }

        public float latitude { get { return m_Latitude; } }
        public float longitude { get { return m_Longitude; } }
    }

    public class LocationService
    {
        LocationServiceStatus m_Status = LocationServiceStatus.Stopped;

        // Settable by the host (stand-in only); Unity reads these from the device.
        public bool isEnabledByUser { get; set; }
        public LocationInfo lastData { get; set; }

        public LocationServiceStatus status { get { return m_Status; } }

        public void Start(float desiredAccuracyInMeters, float updateDistanceInMeters)
        {
            m_Status = isEnabledByUser ? LocationServiceStatus.Running : LocationServiceStatus.Failed;
        }

        public void Stop() { m_Status = LocationServiceStatus.Stopped; }
    }
}
