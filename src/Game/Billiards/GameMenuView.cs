using UnityEngine;

namespace Game.Billiards
{
    /// <summary>
    /// This class has no behaviour; both Unity callbacks are empty.
    /// </summary>
    public class GameMenuView : Framework.View
    {
        // Use this for initialization
        private void Start()
        {

        }

        // Update is called once per frame
        private void Update()
        {
        }
    }
}
