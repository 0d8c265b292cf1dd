// Part of the stand-in for Facebook sign-in, written from the game's callers (LoginFacebookFlow through the
// FacebookWrapper interface): nobody signs in by themselves here, so Login answers "not signed in" unless a test
// has signed a user in with SignIn first.
using System;
using zenmetor.Gluon;

namespace Facebook
{
    public class FacebookStandIn : FacebookWrapper
    {
        public string auth { get; private set; }
        public string id { get; private set; }
        public string name { get; private set; }
        public FacebookStatus status { get; private set; } = FacebookStatus.NOT_STARTED;

        /// <summary>How many times the game asked to log in.</summary>
        public int LoginRequests { get; private set; }

        /// <summary>A user signs in to Facebook (what a person would do in the Facebook dialog).</summary>
        public void SignIn(string userId, string userName, string accessToken)
        {
            id = userId;
            name = userName;
            auth = accessToken;
            status = FacebookStatus.COMPLETE;
        }

        public void Login(Action<bool> onFacebookLoggedIn)
        {
            LoginRequests++;
            if (status == FacebookStatus.COMPLETE)
            {
                onFacebookLoggedIn(true);
                return;
            }
            status = FacebookStatus.NOT_STARTED;
            onFacebookLoggedIn(false);
        }

        public void Logout()
        {
            auth = id = name = null;
            status = FacebookStatus.NOT_STARTED;
        }
    }
}
