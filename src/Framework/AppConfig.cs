namespace Framework
{
    /// <summary>
    /// 应用配置
    /// Static settings read at start-up and by the debug console. HttpUrl and EventUrl are
    /// rewritten by the debug console when it switches between the online and the local host
    /// (a host containing "dev.example" counts as local).
    /// </summary>
    public static class AppConfig
    {
        /// <summary>
        /// 资源包名称: the package is {DataName}.data, its manifest {DataName}.txt
        /// </summary>
        public static string DataName = "game";

        /// <summary>
        /// 调试模式: the debug console is created at start when true
        /// </summary>
        public static bool IsDebug = true;

        /// <summary>
        /// 接口地址
        /// </summary>
        public static string HttpUrl = "http://api.game.example/api.php";

        /// <summary>
        /// 事件上报地址
        /// </summary>
        public static string EventUrl = "http://api.game.example/report.php";

        /// <summary>
        /// 产品ID: names the hotfix manifest data_v{ProductId}.txt
        /// </summary>
        public static string ProductId = "1";

        /// <summary>
        /// 产品名称
        /// </summary>
        public static string ProductName = "Billiards";

        /// <summary>
        /// 包名
        /// </summary>
        public static string Package = "com.milelio.rich";

        /// <summary>
        /// 包ID
        /// </summary>
        public static string PackageId = "1";

        /// <summary>
        /// 资源版本: shown until Lua's Version.version answers
        /// </summary>
        public static string DataVersion = "0";

        /// <summary>
        /// 资源支持版本: shown until Lua's Version.support answers
        /// </summary>
        public static string DataSupport = "0";
    }
}
