// Stand-in for the third-party sign-in SDK (the native plug-in that signs the player in with GooglePlus, Facebook, Wechat or QQ): it hands over the account's id.
using UnityEngine;

namespace SignIn
{
    public static class SignInService
    {
        // Signs the player in on that platform and hands the id to the receiver's method by message, as the plug-in's callback does.
        // The id is fixed for the platform and this device, so signing in again finds the same account.
        public static void SignIn(int platform, GameObject receiver, string method)
        {
            receiver.SendMessage(method, platform + "-" + SystemInfo.deviceUniqueIdentifier);
        }
    }
}
