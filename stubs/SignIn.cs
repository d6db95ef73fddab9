// Stand-ins for the Facebook SDK (Facebook.Unity) and the AppsFlyer attribution SDK: they print
// one line a call and reach no service.
using System;

namespace Facebook.Unity
{
    public static class FB
    {
        public static void Init()
        {
            Console.WriteLine("[facebook] init");
        }
    }
}

public static class AppsFlyer
{
    public static void setAppsFlyerKey(string key)
    {
        Console.WriteLine("[appsflyer] key " + key);
    }

    public static void setAppID(string appId)
    {
        Console.WriteLine("[appsflyer] app id " + appId);
    }

    public static void init(string devKey, string callbackObject)
    {
        Console.WriteLine("[appsflyer] init " + callbackObject);
    }
}
