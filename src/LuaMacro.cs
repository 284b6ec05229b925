using XLua;
using GameChannel;

[LuaCallCSharp]
public static class LuaMacro
{
    public const bool Debug = true

#if UNITY_EDITOR
        ;
    public const bool UnityEditor = true
#else
            ;
    public const bool UnityEditor = false
#endif

#if UNITY_EDITOR
        ;
    public const bool InSimulateMode = false
#else
            ;
    public const bool InSimulateMode = false
#endif
        ;
    static int _channel = -1;
    public static bool TestServer
    {
        get
        {
            if (_channel < 0)
            {
                _channel = ChannelManager.GetChannel();
            }
            return _channel == 0;
        }
    }


    public static bool IsShowLogin { get { return ClientSetting.Instance.GetBoolValue("IsShowLogin"); } }
    public static bool IsOpenRepoter { get { return ClientSetting.Instance.GetBoolValue("IsOpenRepoter"); } }
    public static bool IsOpenPM { get { return ClientSetting.Instance.GetBoolValue("IsOpenPM"); } }
    public static bool IsIosCheck { get { return ClientSetting.Instance.GetBoolValue("IsIosCheck"); } }
    public static bool AutoLogin { get { return ClientSetting.Instance.GetBoolValue("Auto_Login"); } }
    public static bool AdDisable { get { return ClientSetting.Instance.GetBoolValue("Ad_Disable"); } }

    public static string ServerSuffix { get
        {
            if (IsIosCheck) {
                return ClientSetting.Instance.GetStringValue("IosCheckServerSuffix");
            } else {
                return ClientSetting.Instance.GetStringValue("ServerSuffix");
            }
            } }

    public static string OfficialServerURL { get { return ClientSetting.Instance.GetStringValue("OfficialServerURL"); } }
    public static string IosCheckServerURL { get { return ClientSetting.Instance.GetStringValue("IosCheckServerURL"); } }
    public static string TestServerURL { get { return ClientSetting.Instance.GetStringValue("TestServerURL"); } }
    public static string ServerURL { get {
            if (TestServer) {
                return TestServerURL;
            }
            else if (IsIosCheck) {
                return IosCheckServerURL;
            } else {
                return OfficialServerURL;
            }
        } }

    public static string ResUpdateURL { get {
            if (TestServer) {
                return ClientSetting.Instance.GetStringValue("TestResUpdateURL");
            } else {
                return ClientSetting.Instance.GetStringValue("ResUpdateURL");
            }
        } }

    public static string PlatformName { get {
                return "Android";
        } }

}
