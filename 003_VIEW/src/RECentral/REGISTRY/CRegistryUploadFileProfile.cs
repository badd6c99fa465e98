/*
 * Stores upload settings and sign-in tokens for three platforms in the registry through
 * RegistryAdapter, with one sub-path per platform. The Get methods read each named value; when a
 * value is absent, they write the profile object's default back so the value exists from then on.
 * SaveUploadProfile stores the editable upload fields and SaveOauthInfo stores the token fields,
 * each choosing the platform from the runtime type of the object passed in. RemoveRegUploadOauth
 * deletes the token values, and GetUploadProfileUserID reads the screen name only when an access
 * token is present. All instance methods share the three sub-path fields.
 */
using System;
using Microsoft.Win32;
using InfoTracker;

namespace RECentral.REGISTRY
{
    public class CRegistryUploadFileProfile
    {
        /// <summary>
        /// Returns the instance made once during type initialization; the class still has an
        /// implicit public constructor, so other instances can be made, and they use the same
        /// registry paths.
        /// </summary>
        public static CRegistryUploadFileProfile Singleton
        {
            get { return m_profile; }
        }

        protected RegistryKey s_category = Registry.CurrentUser;
        protected string s_path = @"SOFTWARE\DorteRo\RECentral 3\UploadFileProfile";

        /// <summary>
        /// Sub-paths passed to RegistryAdapter for each platform; the Get, Save and Remove methods
        /// for one platform must use the same path, or values written by one would not be found by
        /// the others.
        /// </summary>
        protected string s_pathYoutubeProfile = @"\UploadFileProfile\Youtube";
        protected string s_pathFacebookProfile = @"\UploadFileProfile\Facebook";
        protected string s_pathTwitterProfile = @"\UploadFileProfile\Twitter";

        /// <summary>
        /// Created when the type is initialized, before any static member is used; Singleton only
        /// returns it.
        /// </summary>
        private static CRegistryUploadFileProfile m_profile = new CRegistryUploadFileProfile();

        /// <summary>
        /// Starts from a freshly constructed profile, then for each of eight values reads the
        /// registry: a non-null string, or an int? that has a value, replaces the default;
        /// otherwise the default is written back. Example: on a first run with no Title value, Read
        /// returns null, so the constructor's strTitle is written, and the next call reads that
        /// same string back.
        /// </summary>
        public CREG_YOUTUBE_PROFILE GetYoutubeProfile()
        {
            var profile = new CREG_YOUTUBE_PROFILE();
            // Only null is treated as absent; an empty string counts as present and replaces the
            // default.
            var ifThereExists = RegistryAdapter.Read<string>(s_pathYoutubeProfile, "Title");
            if (ifThereExists != null)
            {
                profile.strTitle = ifThereExists;
            }
            else
            {
                // Writing the default seeds the value so that later reads find it instead of
                // writing again.
                RegistryAdapter.Write(s_pathYoutubeProfile, "Title", profile.strTitle);
            }
            ifThereExists = RegistryAdapter.Read<string>(s_pathYoutubeProfile, "Description");
            if (ifThereExists != null)
            {
                profile.strDescription = ifThereExists;
            }
            else
            {
                RegistryAdapter.Write(s_pathYoutubeProfile, "Description", profile.strDescription);
            }
            ifThereExists = RegistryAdapter.Read<string>(s_pathYoutubeProfile, "Tags");
            if (ifThereExists != null)
            {
                profile.strTags = ifThereExists;
            }
            else
            {
                RegistryAdapter.Write(s_pathYoutubeProfile, "Tags", profile.strTags);
            }
            // Integers are read as int? so that a missing value can be told apart from a stored 0;
            // when HasValue is false, the default is written.
            var integerIfExists = RegistryAdapter.Read<int?>(s_pathYoutubeProfile, "Category");
            if (integerIfExists.HasValue)
            {
                profile.nCategory = integerIfExists.Value;
            }
            else
            {
                RegistryAdapter.Write(s_pathYoutubeProfile, "Category", profile.nCategory);
            }
            integerIfExists = RegistryAdapter.Read<int?>(s_pathYoutubeProfile, "Privacy");
            if (integerIfExists.HasValue)
            {
                profile.nPrivacy = integerIfExists.Value;
            }
            else
            {
                RegistryAdapter.Write(s_pathYoutubeProfile, "Privacy", profile.nPrivacy);
            }
            // Token values follow the same read-or-seed rule, so after RemoveRegUploadOauth
            // deletes them, the next call here writes the constructor defaults back.
            ifThereExists = RegistryAdapter.Read<string>(s_pathYoutubeProfile, "AccessToken");
            if (ifThereExists != null)
            {
                profile.strAccessToken = ifThereExists;
            }
            else
            {
                RegistryAdapter.Write(s_pathYoutubeProfile, "AccessToken", profile.strAccessToken);
            }
            ifThereExists = RegistryAdapter.Read<string>(s_pathYoutubeProfile, "RefreshToken");
            if (ifThereExists != null)
            {
                profile.strRefreshToken = ifThereExists;
            }
            else
            {
                RegistryAdapter.Write(s_pathYoutubeProfile, "RefreshToken", profile.strRefreshToken);
            }
            ifThereExists = RegistryAdapter.Read<string>(s_pathYoutubeProfile, "ScreenName");
            if (ifThereExists != null)
            {
                profile.strScreenName = ifThereExists;
            }
            else
            {
                RegistryAdapter.Write(s_pathYoutubeProfile, "ScreenName", profile.strScreenName);
            }
            // Every field of the returned profile now matches what is stored, either read or just
            // written.
            return profile;
        }

        /// <summary>
        /// Same read-or-seed pattern as GetYoutubeProfile over four values: Description, Privacy,
        /// AccessToken and ScreenName.
        /// </summary>
        public CREG_FACEBOOK_PROFILE GetFacebookProfile()
        {
            var profile = new CREG_FACEBOOK_PROFILE();
            var ifThereExists = RegistryAdapter.Read<string>(s_pathFacebookProfile, "Description");
            if (ifThereExists != null)
            {
                profile.strDescription = ifThereExists;
            }
            else
            {
                RegistryAdapter.Write(s_pathFacebookProfile, "Description", profile.strDescription);
            }
            var integerIfExists = RegistryAdapter.Read<int?>(s_pathFacebookProfile, "Privacy");
            if (integerIfExists.HasValue)
            {
                profile.nPrivacy = integerIfExists.Value;
            }
            else
            {
                RegistryAdapter.Write(s_pathFacebookProfile, "Privacy", profile.nPrivacy);
            }
            ifThereExists = RegistryAdapter.Read<string>(s_pathFacebookProfile, "AccessToken");
            if (ifThereExists != null)
            {
                profile.strAccessToken = ifThereExists;
            }
            else
            {
                RegistryAdapter.Write(s_pathFacebookProfile, "AccessToken", profile.strAccessToken);
            }
            ifThereExists = RegistryAdapter.Read<string>(s_pathFacebookProfile, "ScreenName");
            if (ifThereExists != null)
            {
                profile.strScreenName = ifThereExists;
            }
            else
            {
                RegistryAdapter.Write(s_pathFacebookProfile, "ScreenName", profile.strScreenName);
            }
            return profile;
        }

        /// <summary>
        /// Same read-or-seed pattern over seven string values; this platform has no integer values.
        /// </summary>
        public CREG_TWITTER_PROFILE GetTwitterProfile()
        {
            var profile = new CREG_TWITTER_PROFILE();
            var ifThereExists = RegistryAdapter.Read<string>(s_pathTwitterProfile, "Description");
            if (ifThereExists != null)
            {
                profile.strDescription = ifThereExists;
            }
            else
            {
                RegistryAdapter.Write(s_pathTwitterProfile, "Description", profile.strDescription);
            }
            ifThereExists = RegistryAdapter.Read<string>(s_pathTwitterProfile, "AccessToken");
            if (ifThereExists != null)
            {
                profile.strAccessToken = ifThereExists;
            }
            else
            {
                RegistryAdapter.Write(s_pathTwitterProfile, "AccessToken", profile.strAccessToken);
            }
            ifThereExists = RegistryAdapter.Read<string>(s_pathTwitterProfile, "AccessTokenSecret");
            if (ifThereExists != null)
            {
                profile.strAccessTokenSecret = ifThereExists;
            }
            else
            {
                RegistryAdapter.Write(s_pathTwitterProfile, "AccessTokenSecret", profile.strAccessTokenSecret);
            }
            ifThereExists = RegistryAdapter.Read<string>(s_pathTwitterProfile, "OauthToken");
            if (ifThereExists != null)
            {
                profile.strOauthToken = ifThereExists;
            }
            else
            {
                RegistryAdapter.Write(s_pathTwitterProfile, "OauthToken", profile.strOauthToken);
            }
            ifThereExists = RegistryAdapter.Read<string>(s_pathTwitterProfile, "OauthVerifier");
            if (ifThereExists != null)
            {
                profile.strOauthVerifier = ifThereExists;
            }
            else
            {
                RegistryAdapter.Write(s_pathTwitterProfile, "OauthVerifier", profile.strOauthVerifier);
            }
            ifThereExists = RegistryAdapter.Read<string>(s_pathTwitterProfile, "UserId");
            if (ifThereExists != null)
            {
                profile.strUserId = ifThereExists;
            }
            else
            {
                RegistryAdapter.Write(s_pathTwitterProfile, "UserId", profile.strUserId);
            }
            ifThereExists = RegistryAdapter.Read<string>(s_pathTwitterProfile, "ScreenName");
            if (ifThereExists != null)
            {
                profile.strScreenName = ifThereExists;
            }
            else
            {
                RegistryAdapter.Write(s_pathTwitterProfile, "ScreenName", profile.strScreenName);
            }
            return profile;
        }

        /// <summary>
        /// Dispatches on the runtime type of profile with is-checks; an object of any other type,
        /// or null, matches no branch and nothing is written. Only the editable upload fields are
        /// stored here: five values for YouTube, two for Facebook and Description alone for
        /// Twitter. Token fields are left to SaveOauthInfo.
        /// </summary>
        public void SaveUploadProfile(Object profile)
        {
            if (profile is CREG_YOUTUBE_PROFILE)
            {
                RegistryAdapter.Write(s_pathYoutubeProfile, "Title", ((CREG_YOUTUBE_PROFILE)profile).strTitle);

                RegistryAdapter.Write(s_pathYoutubeProfile, "Description", ((CREG_YOUTUBE_PROFILE)profile).strDescription);

                RegistryAdapter.Write(s_pathYoutubeProfile, "Tags", ((CREG_YOUTUBE_PROFILE)profile).strTags);

                RegistryAdapter.Write(s_pathYoutubeProfile, "Category", ((CREG_YOUTUBE_PROFILE)profile).nCategory);

                RegistryAdapter.Write(s_pathYoutubeProfile, "Privacy", ((CREG_YOUTUBE_PROFILE)profile).nPrivacy);
            }
            else if (profile is CREG_FACEBOOK_PROFILE)
            {
                RegistryAdapter.Write(s_pathFacebookProfile, "Description", ((CREG_FACEBOOK_PROFILE)profile).strDescription);

                RegistryAdapter.Write(s_pathFacebookProfile, "Privacy", ((CREG_FACEBOOK_PROFILE)profile).nPrivacy);
            }
            else if (profile is CREG_TWITTER_PROFILE)
            {
                RegistryAdapter.Write(s_pathTwitterProfile, "Description", ((CREG_TWITTER_PROFILE)profile).strDescription);
            }
        }

        /// <summary>
        /// Counterpart of SaveUploadProfile for sign-in data, with the same type dispatch and the
        /// same no-op for other types or null. The Twitter branch writes six values, including
        /// UserId; Facebook writes two and YouTube three.
        /// </summary>
        public void SaveOauthInfo(Object info)
        {
            if (info is CREG_YOUTUBE_PROFILE)
            {
                RegistryAdapter.Write(s_pathYoutubeProfile, "AccessToken", ((CREG_YOUTUBE_PROFILE)info).strAccessToken);

                RegistryAdapter.Write(s_pathYoutubeProfile, "RefreshToken", ((CREG_YOUTUBE_PROFILE)info).strRefreshToken);

                RegistryAdapter.Write(s_pathYoutubeProfile, "ScreenName", ((CREG_YOUTUBE_PROFILE)info).strScreenName);
            }
            else if (info is CREG_FACEBOOK_PROFILE)
            {
                RegistryAdapter.Write(s_pathFacebookProfile, "AccessToken", ((CREG_FACEBOOK_PROFILE)info).strAccessToken);

                RegistryAdapter.Write(s_pathFacebookProfile, "ScreenName", ((CREG_FACEBOOK_PROFILE)info).strScreenName);
            }
            else if (info is CREG_TWITTER_PROFILE)
            {
                RegistryAdapter.Write(s_pathTwitterProfile, "AccessToken", ((CREG_TWITTER_PROFILE)info).strAccessToken);

                RegistryAdapter.Write(s_pathTwitterProfile, "AccessTokenSecret", ((CREG_TWITTER_PROFILE)info).strAccessTokenSecret);

                RegistryAdapter.Write(s_pathTwitterProfile, "OauthToken", ((CREG_TWITTER_PROFILE)info).strOauthToken);

                RegistryAdapter.Write(s_pathTwitterProfile, "OauthVerifier", ((CREG_TWITTER_PROFILE)info).strOauthVerifier);

                RegistryAdapter.Write(s_pathTwitterProfile, "ScreenName", ((CREG_TWITTER_PROFILE)info).strScreenName);

                RegistryAdapter.Write(s_pathTwitterProfile, "UserId", ((CREG_TWITTER_PROFILE)info).strUserId);
            }
        }

        /// <summary>
        /// Deletes one platform's token values in a fixed order and returns true only when every
        /// delete reported true. Each later delete runs only while bRet is still true, so the first
        /// false stops the chain and leaves later values in place. For example, if the YouTube
        /// RefreshToken delete returns false, ScreenName is not deleted and the method returns
        /// false. An exception from any delete returns false, and an enum value with no case
        /// returns the initial false.
        /// </summary>
        public bool RemoveRegUploadOauth(UPLOADWEB _emWeb)
        {
            bool bRet = false;

            switch (_emWeb)
            {
                case UPLOADWEB.YOUTUBE:
                    try
                    {
                        bRet = RegistryAdapter.Delete(s_pathYoutubeProfile, "AccessToken");

                        if (bRet == true)
                        {
                            bRet = RegistryAdapter.Delete(s_pathYoutubeProfile, "RefreshToken");
                        }
                        if (bRet == true)
                        {
                            bRet = RegistryAdapter.Delete(s_pathYoutubeProfile, "ScreenName");
                        }
                    }
                    catch (Exception)
                    {
                        // Deletes that ran before the exception stay done.
                        return false;
                    }
                    break;

                case UPLOADWEB.FACEBOOK:
                    try
                    {
                    // Only AccessToken and ScreenName are removed for this platform; Description
                    // and Privacy stay.
                    bRet = RegistryAdapter.Delete(s_pathFacebookProfile, "AccessToken");

                    if (bRet == true)
                    {
                        bRet = RegistryAdapter.Delete(s_pathFacebookProfile, "ScreenName");
                    }
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                    break;

                case UPLOADWEB.TWITTER:
                    try
                    {
                    // Removes six values in order; Description stays.
                    bRet = RegistryAdapter.Delete(s_pathTwitterProfile, "AccessToken");

                    if (bRet == true)
                    {
                        bRet = RegistryAdapter.Delete(s_pathTwitterProfile, "AccessTokenSecret");
                    }
                    if (bRet == true)
                    {
                        bRet = RegistryAdapter.Delete(s_pathTwitterProfile, "OauthToken");
                    }
                    if (bRet == true)
                    {
                        bRet = RegistryAdapter.Delete(s_pathTwitterProfile, "OauthVerifier");
                    }
                    if (bRet == true)
                    {
                        bRet = RegistryAdapter.Delete(s_pathTwitterProfile, "UserId");
                    }
                    if (bRet == true)
                    {
                        bRet = RegistryAdapter.Delete(s_pathTwitterProfile, "ScreenName");
                    }
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                    break;
            }

            return bRet;
        }

        /// <summary>
        /// Picks the platform's sub-path, then returns the stored ScreenName value, not a separate
        /// user id, and only when AccessToken is non-null and non-empty. With no token, or with an
        /// enum value that has no case, it returns an empty string.
        /// </summary>
        public string GetUploadProfileUserID(UPLOADWEB ePlatform)
        {
            string path =string.Empty;

            switch (ePlatform)
            {
                case UPLOADWEB.FACEBOOK:
                    path = s_pathFacebookProfile;
                    break;
                case UPLOADWEB.YOUTUBE:
                    path = s_pathYoutubeProfile;
                    break;
                case UPLOADWEB.TWITTER:
                    path = s_pathTwitterProfile;
                    break;
                default:
                    return string.Empty;
            }

            try
            {
                 string token = RegistryAdapter.Read<string>(path, "AccessToken");
                if (!string.IsNullOrEmpty(token))
                {
                   // The ScreenName read is returned as is, so a missing value comes back as
                   // whatever Read yields for it rather than string.Empty.
                   return RegistryAdapter.Read<string>(path, "ScreenName");
                }
            }
            catch(Exception ex)
            {
                // Exceptions from either read are logged and swallowed, and the caller gets the
                // same empty string as when no token is stored.
                CAVerDebug.Log("error: "+ ex);
            }
            return string.Empty;
        }

    }
}
