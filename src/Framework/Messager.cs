/*
 * A single-delegate event bus keyed by K. Every listener receives every broadcast and picks events
 * by eventKey. The Broadcast overloads wrap up to four values in the EventData class of matching
 * arity. For example, AppManager's "update_message" arrives as EventData<string, string, float,
 * string, string>, and a listener casts to it with GetMessage.
 */
namespace Framework
{
	public class Messager<K>
	{
		public delegate void MessageHandler(IEventData<K> data);
		/// <summary>
		/// A multicast delegate that is null when there are no listeners.
		/// </summary>
		private MessageHandler _handler;
		
		public Messager()
		{
		}

		public void AddListener(MessageHandler handler)
		{
			// Adding the same handler twice makes it run twice per broadcast; one RemoveListener
			// call removes one copy.
			_handler += handler;
		}
		
		public void RemoveListener(MessageHandler handler)
		{
			_handler -= handler;
		}

		public void Broadcast(IEventData<K> eventData)
		{
			if(_handler != null)
			{
				// Handlers run synchronously in the order they were added. An exception stops the
				// remaining handlers.
				_handler(eventData);
			}
		}

		public void Broadcast<T>(K eventKey, T data)
		{
			EventData<K, T> eventData = new EventData<K, T>();
			eventData.eventKey = eventKey;
			eventData.eventData = data;
			Broadcast(eventData);
		}
		
		public void Broadcast<T1, T2>(K eventKey, T1 data1, T2 data2)
		{
			EventData<K, T1, T2> eventData = new EventData<K, T1, T2>();
			eventData.eventKey = eventKey;
			eventData.eventData1 = data1;
			eventData.eventData2 = data2;
			Broadcast(eventData);
		}
		
		public void Broadcast<T1, T2, T3>(K eventKey, T1 data1, T2 data2, T3 data3)
		{
			EventData<K, T1, T2, T3> eventData = new EventData<K, T1, T2, T3>();
			eventData.eventKey = eventKey;
			eventData.eventData1 = data1;
			eventData.eventData2 = data2;
			eventData.eventData3 = data3;
			Broadcast(eventData);
		}
		
		public void Broadcast<T1, T2, T3, T4>(K eventKey, T1 data1, T2 data2, T3 data3, T4 data4)
		{
			EventData<K, T1, T2, T3, T4> eventData = new EventData<K, T1, T2, T3, T4>();
			eventData.eventKey = eventKey;
			eventData.eventData1 = data1;
			eventData.eventData2 = data2;
			eventData.eventData3 = data3;
			eventData.eventData4 = data4;
			Broadcast(eventData);
		}

        public void Broadcast(K eventKey)
        {
            // A key-only event, sent as EventData<K, object> with null data.
            Broadcast<object>(eventKey, null);
        }
    }

	public class EventData<K, T> : IEventData<K>
	{
		public K eventKey { get; set; }
		public T eventData;
		
		public EventData()
		{
			
		}
		
		/// <summary>
		/// Returns null when the requested type does not match this object's actual type.
		/// </summary>
		public X GetMessage<X>() where X : class, IEventData<K>
		{
			return this as X;
		}
	}
	
	public class EventData<K, T1, T2> : IEventData<K>
	{
		public K eventKey { get; set; }
		public T1 eventData1;
		public T2 eventData2;
		
		public EventData()
		{
			
		}
		
		public X GetMessage<X>() where X : class, IEventData<K>
		{
			return this as X;
		}
	}
	
	public class EventData<K, T1, T2, T3> : IEventData<K>
	{
		public K eventKey { get; set; }
		public T1 eventData1;
		public T2 eventData2;
		public T3 eventData3;
		
		public EventData()
		{
			
		}
		
		public X GetMessage<X>() where X : class, IEventData<K>
		{
			return this as X;
		}
	}
	
	public class EventData<K, T1, T2, T3, T4> : IEventData<K>
	{
		public K eventKey { get; set; }
		public T1 eventData1;
		public T2 eventData2;
		public T3 eventData3;
		public T4 eventData4;
		
		public EventData()
		{
			
		}
		
		public X GetMessage<X>() where X : class, IEventData<K>
		{
			return this as X;
		}
	}
}
