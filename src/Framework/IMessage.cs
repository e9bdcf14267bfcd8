namespace Framework
{
    /// <summary>
    /// 自定义消息接口
    /// A view that implements it is registered by View.Awake and gets every message broadcast
    /// through AppSystem's messager.
    /// </summary>
    public interface IMessage
    {
        void OnMessage(IEventData<string> data);
    }

    /// <summary>
    /// 消息数据接口
    /// Implemented by the EventData classes of Messager.cs; GetMessage casts to the concrete
    /// EventData type the receiver expects, or gives null when the payload differs.
    /// </summary>
    public interface IEventData<K>
    {
        K eventKey { get; }

        X GetMessage<X>() where X : class, IEventData<K>;
    }
}
