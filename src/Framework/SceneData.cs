namespace Framework
{
    /// <summary>
    /// 场景数据类型
    /// Only the names are used: they are the keys of the scene data sent to the crash service.
    /// </summary>
    public enum SceneData
    {
        Home,
        Game,
        View
    }
}
