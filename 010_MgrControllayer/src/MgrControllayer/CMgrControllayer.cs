/*
 * Routes enum command codes to handlers. SetCommand performs actions and GetCommand fetches
 * values. Each switches on the code, checks the runtime type of its loosely typed dynamic
 * arguments, and forwards them to the database controller singleton, the shared upload SDK
 * singleton or the metadata editor. In most cases a parameter of the wrong type is skipped
 * silently and the Boolean result stays false, so the return value and the trace log are the main
 * signs that nothing happened. Upload requests arrive as string dictionaries, which are unpacked
 * and converted into enum and Boolean arguments. Event handlers pass through to the event manager
 * singleton, and one lazily created shared instance is exposed through a double-checked lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using InfoTracker;
using DorteRo.Database;

namespace MgrControllayer
{
    /// <summary>
    /// Holds no instance fields, only the static singleton pair, so every command's lasting effect
    /// lives in the controllers it calls; an instance of this class only routes.
    /// </summary>
    public sealed class CMgrControllayer
    {
        /// <summary>
        /// Declared volatile so that a thread reading it outside the lock sees either null or a
        /// fully constructed instance. The unlocked first check in Singleton depends on this.
        /// </summary>
        static private volatile CMgrControllayer m_objInstance = null;
        /// <summary>
        /// Private static lock object that guards creation of the shared instance; being private,
        /// no outside code can lock on it and contend with the creation path.
        /// </summary>
        static private object m_objInstanceLock = new object();

        /// <summary>
        /// Returns the shared instance, creating it on first access with double-checked locking;
        /// after creation every call takes only the unlocked read. The constructor is also public,
        /// so instances made with new are separate objects from this one.
        /// </summary>
        public static CMgrControllayer Singleton
        {
            get
            {
                // Fast path: once the instance exists, no lock is taken.
                if (m_objInstance == null)
                {
                    lock (m_objInstanceLock)
                    {
                        // Checked again inside the lock because another thread may have created
                        // the instance between the first check and getting the lock; without this
                        // second test two instances could be built.
                        if (m_objInstance == null)
                            m_objInstance = new CMgrControllayer();
                    } // lock (m_objInstanceLock)
                }

                return m_objInstance;
            }
        }

        /// <summary>
        /// Only writes entry and exit log lines; no database controller or SDK singleton is touched
        /// here, so those are first reached when a command calls their Singleton properties.
        /// </summary>
        public CMgrControllayer()
        {
            CAVerDebug.Log("+");

            CAVerDebug.Log("-");
        }


        /// <summary>
        /// Blocks the calling thread forever, waking every 8000 milliseconds only to sleep again;
        /// it never returns, so whatever thread runs it stays occupied until the process ends.
        /// </summary>
        void ThreadTest()
        {
            while(true)
            {
                Thread.Sleep(8000);
            }
        }

        /// <summary>
        /// Dispatches an action code and reports success as a Boolean. objParam carries the main
        /// argument and args any extra ones. Because both are dynamic, the forwarding calls bind at
        /// run time to the callee overload that matches the runtime type, and a type with no
        /// matching overload throws at run time. Many cases never assign the result: auth proxy,
        /// OAuth set and clear, task state, uninit, start, ignore, filters, callbacks, upload-task
        /// list and thumbnail commands all return false even when the call was made.
        /// </summary>
        public Boolean SetCommand(MGR_CTRL_CMD eCmd, dynamic objParam = null, params dynamic[] args)
        {
            CAVerDebug.Log("+ SetCommand {0}", eCmd);

            // Starts false; each case sets it only on the path it treats as success, and unknown
            // codes leave it false.
            Boolean bRtn = false;
            switch (eCmd)
            {
                // Only a DbFile is forwarded, and the controller's Boolean becomes the result; any
                // other objParam, including null, leaves it false.
                case MGR_CTRL_CMD.SET_DB_UPDATE_DBFILE:
                    {
                        if (objParam is DbFile)
                        {
                            bRtn = CDatabaseController.Singleton.UpdateDbFile(objParam);
                        }
                    }
                    break;
                // Returns true whether or not objParam was a MetadataOfFile, so a wrong type looks
                // the same as success to the caller.
                case MGR_CTRL_CMD.SET_FILE_METADATA:
                    {
                        if (objParam is MetadataOfFile)
                        {
                            // The cast unboxes a copy of the struct, and it is passed by value, so
                            // the editor works on its own copy and cannot change the caller's
                            // value.
                            MetadataOfFile objMetadata = (MetadataOfFile)objParam;
                            MetadataEditor.SetFileMetadata(objMetadata);
                        }

                        bRtn = true;
                    }
                    break;
                case MGR_CTRL_CMD.SET_AUTH_PROXY:
                    {
                        // A boxed value matches only when its type is exactly this shared-web
                        // enum, so a plain integer with the same number is ignored and nothing is
                        // set.
                        if (objParam is MgrControllayer.SharedSDKParam.GARVIDEX_SHARED_WEB)
                        {
                            var shareInstance = SHAREDSDK.Cv2SharedSDK.Singleton;
                            shareInstance.SetAuthProxy((MgrControllayer.SharedSDKParam.GARVIDEX_SHARED_WEB)objParam);
                        }
                    }
                    break;
                case MGR_CTRL_CMD.SET_FACEBOOK_OAUTH_CLEAR:
                    {
                        SHAREDSDK.Cv2SharedSDK.Singleton.ClearFacebookOauth();
                    }
                    break;
                // Expects a string dictionary in which FileName, Title, Description and Privacy
                // are all present; the indexer throws KeyNotFoundException for a missing key
                // rather than returning null.
                case MGR_CTRL_CMD.SET_FACEBOOK_UPLOAD_VIDEO:
                    {
                        if (objParam is Dictionary<string, string>)
                        {
                            Dictionary<string, string> dirTaskInfo = (Dictionary<string, string>)objParam;
                            String FileName = dirTaskInfo["FileName"];
                            String Title = dirTaskInfo["Title"];
                            String Description = dirTaskInfo["Description"];
                            String Privacy = dirTaskInfo["Privacy"];
                            // When both FileState and Ingore are present, this branch carries a
                            // saved state forward. In that branch ErrorCode is read without a
                            // ContainsKey test, so it must be present too. If either key is
                            // missing, the task is added fresh with the defaults in the else
                            // branch.
                            if (dirTaskInfo.ContainsKey("FileState") && dirTaskInfo.ContainsKey("Ingore"))
                            {
                                String FileState = dirTaskInfo["FileState"];
                                String Ingore = dirTaskInfo["Ingore"];
                                String ErrorCode = dirTaskInfo["ErrorCode"];
                                // A null or empty FileState or Ingore adds no task and the result
                                // stays false. Convert.ToInt32 parses the digits and the result is
                                // cast to the enum without a range check, while Convert.ToBoolean
                                // accepts only true or false in any letter case. For example,
                                // FileState "2", ErrorCode "0" and Ingore "True" add the task with
                                // state value 2, error value 0 and the flag set.
                                if ((!String.IsNullOrEmpty(FileState)) && (!String.IsNullOrEmpty(Ingore)))
                                {
                                    // The link argument is left empty for video; the URL-link case
                                    // further down is the one that fills it.
                                    bRtn = SHAREDSDK.Cv2SharedSDK.Singleton.AddFacebookUploadTask(MgrControllayer.SharedSDKParam.GARVIDEX_SHARED_FACEBOOK_UPLOAD_TYPE.VIDEO,
                                        FileName,
                                        Title,
                                        Description,
                                        Privacy,
                                        "",
                                        (MgrControllayer.SharedSDKParam.FILE_UPLOAD_STATE)Convert.ToInt32(FileState),
                                        (MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR)Convert.ToInt32(ErrorCode),
                                        Convert.ToBoolean(Ingore));
                                }
                            }
                            else
                            {
								// Fresh task: PREPARE state, the success error value and the flag
								// cleared.
								bRtn = SHAREDSDK.Cv2SharedSDK.Singleton.AddFacebookUploadTask(MgrControllayer.SharedSDKParam.GARVIDEX_SHARED_FACEBOOK_UPLOAD_TYPE.VIDEO,
                                            FileName,
                                            Title,
                                            Description,
                                            Privacy,
                                            "",
                                            MgrControllayer.SharedSDKParam.FILE_UPLOAD_STATE.PREPARE,
                                            MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_SUCCESS,
                                            false);
                            }


                        }
                    }
                    break;
                // Same unpacking and the same restore-or-default rule as the video case; only the
                // upload type passed to the SDK differs.
                case MGR_CTRL_CMD.SET_FACEBOOK_UPLOAD_PHOTO:
                    {
                        if (objParam is Dictionary<string, string>)
                        {
                            Dictionary<string, string> dirTaskInfo = (Dictionary<string, string>)objParam;
                            String FileName = dirTaskInfo["FileName"];
                            String Title = dirTaskInfo["Title"];
                            String Description = dirTaskInfo["Description"];
                            String Privacy = dirTaskInfo["Privacy"];
                            if (dirTaskInfo.ContainsKey("FileState") && dirTaskInfo.ContainsKey("Ingore"))
                            {
                                String FileState = dirTaskInfo["FileState"];
                                String Ingore = dirTaskInfo["Ingore"];
                                String ErrorCode = dirTaskInfo["ErrorCode"];
                                if ((!String.IsNullOrEmpty(FileState)) && (!String.IsNullOrEmpty(Ingore)))
                                {
                                    bRtn = SHAREDSDK.Cv2SharedSDK.Singleton.AddFacebookUploadTask(MgrControllayer.SharedSDKParam.GARVIDEX_SHARED_FACEBOOK_UPLOAD_TYPE.PHOTO,
                                        FileName,
                                        Title,
                                        Description,
                                        Privacy,
                                        "",
                                        (MgrControllayer.SharedSDKParam.FILE_UPLOAD_STATE)Convert.ToInt32(FileState),
                                        (MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR)Convert.ToInt32(ErrorCode),
                                        Convert.ToBoolean(Ingore));
                                }
                            }
                            else
                            {
                                bRtn = SHAREDSDK.Cv2SharedSDK.Singleton.AddFacebookUploadTask(MgrControllayer.SharedSDKParam.GARVIDEX_SHARED_FACEBOOK_UPLOAD_TYPE.PHOTO,
                                            FileName,
                                            Title,
                                            Description,
                                            Privacy,
                                            "",
                                            MgrControllayer.SharedSDKParam.FILE_UPLOAD_STATE.PREPARE,
                                            MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_SUCCESS,
                                            false);
                            }
                        }
                    }
                    break;
                // Reads Description, Privacy and UrlLink instead of file fields, and sends the
                // file name and title as empty strings. The same FileState, Ingore and ErrorCode
                // restore rule applies.
                case MGR_CTRL_CMD.SET_FACEBOOK_UPLOAD_URLLINK:
                    {
                        if (objParam is Dictionary<string, string>)
                        {
                            Dictionary<string, string> dirTaskInfo = (Dictionary<string, string>)objParam;
                            String Description = dirTaskInfo["Description"];
                            String Privacy = dirTaskInfo["Privacy"];
                            String UrlLink = dirTaskInfo["UrlLink"];
                            if (dirTaskInfo.ContainsKey("FileState") && dirTaskInfo.ContainsKey("Ingore"))
                            {
                                String FileState = dirTaskInfo["FileState"];
                                String Ingore = dirTaskInfo["Ingore"];
                                String ErrorCode = dirTaskInfo["ErrorCode"];
                                if ((!String.IsNullOrEmpty(FileState)) && (!String.IsNullOrEmpty(Ingore)))
                                {
                                    bRtn = SHAREDSDK.Cv2SharedSDK.Singleton.AddFacebookUploadTask(MgrControllayer.SharedSDKParam.GARVIDEX_SHARED_FACEBOOK_UPLOAD_TYPE.URLLINK,
                                        "",
                                        "",
                                        Description,
                                        Privacy,
                                        UrlLink,
                                        (MgrControllayer.SharedSDKParam.FILE_UPLOAD_STATE)Convert.ToInt32(FileState),
                                        (MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR)Convert.ToInt32(ErrorCode),
                                        Convert.ToBoolean(Ingore));
                                }
                            }
                            else
                            {
                                bRtn = SHAREDSDK.Cv2SharedSDK.Singleton.AddFacebookUploadTask(MgrControllayer.SharedSDKParam.GARVIDEX_SHARED_FACEBOOK_UPLOAD_TYPE.URLLINK,
                                            "",
                                            "",
                                            Description,
                                            Privacy,
                                            UrlLink,
                                            MgrControllayer.SharedSDKParam.FILE_UPLOAD_STATE.PREPARE,
                                            MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_SUCCESS,
                                            false);
                            }
                        }
                    }
                    break;
                // The token string is forwarded as is; non-string values, including null, are
                // dropped, and the result stays false either way.
                case MGR_CTRL_CMD.SET_FACEBOOK_OAUTH:
                    {
                        if (objParam is string)
                        {
                            SHAREDSDK.Cv2SharedSDK.Singleton.SetFacebookOauth(objParam);
                        }
                    }
                    break;
                case MGR_CTRL_CMD.SET_YOUTUBE_OAUTH_CLEAR:
                    {
                        SHAREDSDK.Cv2SharedSDK.Singleton.ClearYoutubeOauth();
                    }
                    break;
                // YouTube tasks also need CategoryId and Tags keys and take no upload-type or link
                // argument; the restore and default rules match the Facebook cases.
                case MGR_CTRL_CMD.SET_YOUTUBE_UPLOAD_VIDEO:
                    {
                        if (objParam is Dictionary<string, string>)
                        {
                            Dictionary<string, string> dirTaskInfo = (Dictionary<string, string>)objParam;
                            String FileName = dirTaskInfo["FileName"];
                            String Title = dirTaskInfo["Title"];
                            String Description = dirTaskInfo["Description"];
                            String CategoryId = dirTaskInfo["CategoryId"];
                            String Tags = dirTaskInfo["Tags"];
                            String Privacy = dirTaskInfo["Privacy"];
                            if (dirTaskInfo.ContainsKey("FileState") && dirTaskInfo.ContainsKey("Ingore"))
                            {
                                String FileState = dirTaskInfo["FileState"];
                                String Ingore = dirTaskInfo["Ingore"];
                                String ErrorCode = dirTaskInfo["ErrorCode"];
                                if ((!String.IsNullOrEmpty(FileState)) && (!String.IsNullOrEmpty(Ingore)))
                                {
                                    bRtn = SHAREDSDK.Cv2SharedSDK.Singleton.AddYoutubeUploadTask(FileName,
                                        Title,
                                        Description,
                                        CategoryId,
                                        Tags,
                                        Privacy,
                                        (MgrControllayer.SharedSDKParam.FILE_UPLOAD_STATE)Convert.ToInt32(FileState),
                                        (MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR)Convert.ToInt32(ErrorCode),
                                        Convert.ToBoolean(Ingore));
                                }
                            }
                            else
                            {
                                bRtn = SHAREDSDK.Cv2SharedSDK.Singleton.AddYoutubeUploadTask(FileName,
                                            Title,
                                            Description,
                                            CategoryId,
                                            Tags,
                                            Privacy,
                                            MgrControllayer.SharedSDKParam.FILE_UPLOAD_STATE.PREPARE,
                                            MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_SUCCESS,
                                            false);
                            }
                        }
                    }
                    break;
                case MGR_CTRL_CMD.SET_YOUTUBE_OAUTH:
                    {
                        if (objParam is string)
                        {
                            SHAREDSDK.Cv2SharedSDK.Singleton.SetYoutubeOauth(objParam);
                        }
                    }
                    break;
                case MGR_CTRL_CMD.SET_TWITTER_OAUTH_CLEAR:
                    {
                        SHAREDSDK.Cv2SharedSDK.Singleton.ClearTwitterOauth();
                    }
                    break;
                // Twitter tasks need FileName, FilePath and Message keys; the restore and default
                // rules match the other upload cases.
                case MGR_CTRL_CMD.SET_TWITTER_UPLOAD_PHOTO:
                    {
                        if (objParam is Dictionary<string, string>)
                        {
                            Dictionary<string, string> dirTaskInfo = (Dictionary<string, string>)objParam;
                            String FileName = dirTaskInfo["FileName"];
                            String FilePath = dirTaskInfo["FilePath"];
                            String Message = dirTaskInfo["Message"];
                            if (dirTaskInfo.ContainsKey("FileState") && dirTaskInfo.ContainsKey("Ingore"))
                            {
                                String FileState = dirTaskInfo["FileState"];
                                String Ingore = dirTaskInfo["Ingore"];
                                String ErrorCode = dirTaskInfo["ErrorCode"];
                                if ((!String.IsNullOrEmpty(FileState)) && (!String.IsNullOrEmpty(Ingore)))
                                {
                                    bRtn = SHAREDSDK.Cv2SharedSDK.Singleton.AddTwitterUploadTask(FileName,
                                        FilePath,
                                        Message,
                                        (MgrControllayer.SharedSDKParam.FILE_UPLOAD_STATE)Convert.ToInt32(FileState),
                                        (MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR)Convert.ToInt32(ErrorCode),
                                        Convert.ToBoolean(Ingore));
                                }
                            }
                            else
                            {
                                bRtn = SHAREDSDK.Cv2SharedSDK.Singleton.AddTwitterUploadTask(FileName,
                                            FilePath,
                                            Message,
                                            MgrControllayer.SharedSDKParam.FILE_UPLOAD_STATE.PREPARE,
                                            MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_SUCCESS,
                                            false);
                            }
                        }
                    }
                    break;
                // Only a TwitterOauthInfo object is accepted here, whereas the Facebook and
                // YouTube OAuth cases take a plain string.
                case MGR_CTRL_CMD.SET_TWITTER_OAUTH:
                    {
                        if (objParam is MgrControllayer.SharedSDKParam.TwitterOauthInfo)
                        {
                            SHAREDSDK.Cv2SharedSDK.Singleton.SetTwitterOauth(objParam);
                        }
                    }
                    break;
                // The state arrives as a boxed Int32 and is forwarded without conversion; a value
                // boxed as an enum type fails the is Int32 test and is skipped.
                case MGR_CTRL_CMD.SET_FIRST_UPLOAD_TASK_FILE_STATE:
                    {
                        if (objParam is Int32)
                        {
                            SHAREDSDK.Cv2SharedSDK.Singleton.SetFirstUploadTaskFileState(objParam);
                        }
                    }
                    break;
                // Expects FileName, Web and State keys, all required. Web and State are parsed
                // with Convert.ToInt32, and Web is then cast to the shared-web enum, so "1"
                // selects that enum's value 1. The file name and web are passed together as one
                // Tuple argument, alongside the state.
                case MGR_CTRL_CMD.SET_TASK_FILE_STATE:
                    {
                        if (objParam is Dictionary<String, String>)
                        {
                            Dictionary<string, string> dirUploadTask = (Dictionary<string, string>)objParam;

                            String FileName = dirUploadTask["FileName"];
                            MgrControllayer.SharedSDKParam.GARVIDEX_SHARED_WEB eWeb = (MgrControllayer.SharedSDKParam.GARVIDEX_SHARED_WEB)Convert.ToInt32(dirUploadTask["Web"]);
                            Int32 nState = Convert.ToInt32(dirUploadTask["State"]);
                            SHAREDSDK.Cv2SharedSDK.Singleton.SetUploadTaskFileState(nState, new Tuple<String, MgrControllayer.SharedSDKParam.GARVIDEX_SHARED_WEB>(FileName, eWeb));
                        }
                    }
                    break;
                // Forwards a boxed Int32 unchanged; other types are skipped.
                case MGR_CTRL_CMD.SET_UPLOAD_TASK_UNINITUPLOADER:
                    {
                        if (objParam is Int32)
                        {
                            SHAREDSDK.Cv2SharedSDK.Singleton.UninitFileUploder(objParam);
                        }
                    }
                    break;
                // Takes no parameters; objParam and args are ignored.
                case MGR_CTRL_CMD.SET_START_UPLOAD:
                    {
                        SHAREDSDK.Cv2SharedSDK.Singleton.StartUploadFile();
                    }
                    break;
                // Forwards a boxed Int32 unchanged; other types are skipped.
                case MGR_CTRL_CMD.SET_THIS_TASK_INGORE:
                    {
                        if (objParam is Int32)
                        {
                            SHAREDSDK.Cv2SharedSDK.Singleton.SetUploadTaskIngore(objParam);
                        }
                    }
                    break;
                // Requires a non-null string. Because String is sealed, the exact type comparison
                // behaves like an is String test, and ToString on a string returns that same
                // string.
                case MGR_CTRL_CMD.SET_DB_CREATE_DATABASE:
                    {
                        if (objParam != null && objParam.GetType().Equals(typeof(String)))
                        {
                            bRtn = CDatabaseController.Singleton.CreateDatabase(objParam.ToString());
                        }
                    }
                    break;
                case MGR_CTRL_CMD.SET_DB_CREATE_THUMBNAIL_DATABASE:
                    {
                        if (objParam != null && objParam.GetType().Equals(typeof(String)))
                        {
                            bRtn = CDatabaseController.Singleton.CreateThumbnailDatabase(objParam.ToString());
                        }
                    }
                    break;
                // Calls CopyDatabase once for each string in args, always with objParam as the
                // first argument, and skips non-string args. Only the last call's result is kept:
                // for args ("a", 5, "b") two copies run and bRtn is whatever the copy with "b"
                // returned. With no string args the result stays false.
                case MGR_CTRL_CMD.SET_DB_COPY_DATABASE:
                    {
                        if (objParam is String)
                        {
                            foreach (var objArg in args)
                            {
                                if (objArg is String)
                                    bRtn = CDatabaseController.Singleton.CopyDatabase(objParam, objArg);
                            }
                        }
                    }
                    break;
                // Same per-argument loop and last-result rule as the copy case.
                case MGR_CTRL_CMD.SET_DB_MOVE_DATABASE:
                    {
                        if (objParam is String)
                        {
                            foreach (var objArg in args)
                            {
                                if (objArg is String)
                                    bRtn = CDatabaseController.Singleton.MoveDatabase(objParam, objArg);
                            }
                        }
                    }
                    break;
                // Loops over Boolean args instead of strings and calls RemoveDatabase once for
                // each bool found; the last call's result is returned.
                case MGR_CTRL_CMD.SET_DB_REMOVE_DATABASE:
                    {
                        if (objParam is String)
                        {
                            foreach (var objArg in args)
                            {
                                if (objArg is bool)
                                    bRtn = CDatabaseController.Singleton.RemoveDatabase(objParam, objArg);
                            }
                        }
                    }
                    break;
                // A single string is forwarded; args are not consulted.
                case MGR_CTRL_CMD.SET_DB_REMOVE_THUMBNAIL_DATABASE:
                    {
                        if (objParam is String)
                        {
                            bRtn = CDatabaseController.Singleton.RemoveThumbnailDatabase(objParam);
                        }
                    }
                    break;
                // Only a List<string> is forwarded; the result stays false even when the filters
                // are set.
                case MGR_CTRL_CMD.SET_DB_FILTERS:
                    {
                        if (objParam is List<string>)
                        {
                            CDatabaseController.Singleton.SetFileFilters(objParam);
                        }
                    }
                    break;
                case MGR_CTRL_CMD.SET_DB_AUTO_SYNC:
                    {
                        if (objParam is String)
                        {
                            bRtn = CDatabaseController.Singleton.AutoSync(objParam);
                        }
                    }
                    break;
                // objParam is passed on with no type or null check, so the runtime binder picks
                // the DeleteFile overload from whatever type arrives.
                case MGR_CTRL_CMD.SET_DB_DELETE_FILE:
                    {
                        bRtn = CDatabaseController.Singleton.DeleteFile(objParam);
                    }
                    break;
                // Forwarded unchecked, like the delete-file case.
                case MGR_CTRL_CMD.SET_DB_DELETE_DIR:
                    {
						bRtn = CDatabaseController.Singleton.DeleteDirectory(objParam);
                    }
                    break;
                // Same loop as the copy case: objParam is the first string, each string arg
                // triggers its own update, and the last result is kept.
                case MGR_CTRL_CMD.SET_DB_MODIFY_GAMETAG:
                    {
                        if (objParam is String)
                        {
                            foreach (var objArg in args)
                            {
                                if (objArg is String)
                                    bRtn = CDatabaseController.Singleton.UpdateGameTagInfo(objParam, objArg);
                            }
                        }
                    }
                    break;

                // The callback must be exactly the SDK's callback delegate type; a different
                // delegate type with the same signature fails the is test and is skipped.
                case MGR_CTRL_CMD.SET_TASK_LIST_STATUS_CALLBACK:
                    {
                        if (objParam is MgrControllayer.SharedSDKParam.TASK_LIST_STATUS_CALLBACK_FUNC)
                        {
							SHAREDSDK.Cv2SharedSDK.Singleton.SetTaskListStatusCallback(objParam);
                        }
                    }
                    break;
                // Only an UploadTask is stored; other values are ignored and the result stays
                // false.
                case MGR_CTRL_CMD.SET_DB_ADD_UPLOAD_TASK:
                    {
                        if (objParam is UploadTask)
                        {
                            CDatabaseController.Singleton.AddUploadTaskListToDB(objParam);
                        }
                    }
                    break;
                case MGR_CTRL_CMD.SET_DB_CLEAR_UPLOAD_TASK_LIST:
                    {
                        CDatabaseController.Singleton.ClearUploadTaskListInDB();
                    }
                    break;
                // Forwarded unchecked, like the delete-file case.
                case MGR_CTRL_CMD.SET_DB_Delete_UPLOAD_TASK_LIST:
                    {
                        CDatabaseController.Singleton.DeleteUploadTaskListInDB(objParam);
                    }
                    break;
                // This case and the next forward objParam unchecked to the database controller and
                // leave the result false.
                case MGR_CTRL_CMD.SET_LIVE_EDITING_THUMBNAIL:
                    {
                        CDatabaseController.Singleton.SaveLiveEditingThumbnail(objParam);
                    }
                    break;
                case MGR_CTRL_CMD.DELETE_LIVE_EDITING_THUMBNAILS:
                    {
                        CDatabaseController.Singleton.DeleteLiveEditingThumbnails(objParam);
                    }
                    break;
                // Performs no action and returns false.
                case MGR_CTRL_CMD.SET_UPLOADING_TASK_STOP:
                    {
                    }
                    break;
                // Although named as a query, this code is handled here. It reports only whether
                // the watcher currently holds a non-null filter list and returns no data.
                case MGR_CTRL_CMD.GET_SUPPORT_FORMAT:
                    {
                        bRtn = CDatabaseController.Singleton.Watcher.strFileFilters != null;
                    }
                    break;

                // Any other code, including the GET codes that only GetCommand handles, is logged
                // and returns false.
                default:
                    {
                        CAVerDebug.Log("Unknow command={0}", eCmd);
                    }
                    break;
            } // switch (eCmd)

            // The exit log records the result, so a command whose parameter was silently skipped
            // shows up in the trace as false.
            CAVerDebug.Log("- SetCommand return={0}", bRtn);

            return bRtn;
        }



        /// <summary>
        /// Value carrier of five string fields that SetCommand's metadata case unboxes and passes
        /// to the metadata editor. As a struct, each assignment copies all five references, and any
        /// field left unset is null.
        /// </summary>
        public struct MetadataOfFile
        {
            public String strFileType;
            public String strFilePath;
            public String strFileName;
            public String strFileDescription;
            public String strFileComment;
        }

        /// <summary>
        /// get parameters that are stored in the MGR_CTRL_CMD enum class.
        /// </summary>
        /// <param name="eCmd">enum MGR_CTRL_CMD</param>
        /// <param name="objReturn">reference to the returned object.</param>
        /// <param name="args">variadic parameter must be given as enum MGR_CTRL_CMD requires.</param>
        /// <returns>true/false</returns>
        public Boolean GetCommand(MGR_CTRL_CMD eCmd, ref dynamic objReturn, params dynamic[] args)
        {
            // objReturn does double duty. Many cases first test its runtime type as a guard, so
            // the caller must seed it with an instance of the expected type, such as an empty
            // List<DbDirectory> or an empty string; null passes no guard. On success a case
            // usually replaces it with the result. Where args supply a key, the loop takes the
            // first argument of the needed type and stops.
            CAVerDebug.Log("+ GetCommand {0}", eCmd);

            Boolean bRtn = false;
            switch (eCmd)
            {
                // Uses the first string argument as the path. bRtn is true only when a directory
                // comes back, but objReturn is overwritten either way, so a miss leaves it null.
                case MGR_CTRL_CMD.GET_DB_DIRECTORY:
                    {
                        if (objReturn is DbDirectory)
                        {
                            foreach (var objArg in args)
                            {
                                if (objArg is string)
                                {
                                    objReturn = CDatabaseController.Singleton.GetDbDirectory(objArg);
                                    if (objReturn != null)
                                    {
                                        bRtn = true;
                                    }
                                    // Stops at the first string, so any later string arguments are
                                    // never used.
                                    break;
                                }
                            }
                        }
                    }
                    break;
                // The seeded list is only a type guard and is replaced by the controller's list.
                case MGR_CTRL_CMD.GET_DB_SUBDIRECTORIES:
                    {
                        if (objReturn is List<DbDirectory>)
                        {
                            foreach (var objArg in args)
                            {
                                if (objArg is string)
                                {
                                    objReturn = CDatabaseController.Singleton.GetSubDirectories(objArg);
                                    // True only for a non-null, non-empty list, so an existing
                                    // directory with no subdirectories also returns false. The &&
                                    // keeps Count from being read on null.
                                    if (objReturn != null && objReturn.Count > 0)
                                    {
                                        bRtn = true;
                                    }
                                    break;
                                }
                            }
                        }
                    }
                    break;
                case MGR_CTRL_CMD.GET_DB_THUMBNAIL:
                    {
                        if (objReturn is DbFile)
                        {
                            foreach (var objArg in args)
                            {
                                if (objArg is string)
                                {
                                    // The seeded DbFile itself is passed in with the string, and
                                    // the controller's Boolean becomes the result; objReturn is
                                    // not reassigned here.
                                    bRtn = CDatabaseController.Singleton.GetUpdateThumbnail(objReturn, objArg);
                                    break;
                                }
                            }
                        }
                    }
                    break;
                // There is no type guard on objReturn, and bRtn becomes true as soon as a string
                // argument is found, even if GetDbFile returns null, so callers must null-check
                // the result.
                case MGR_CTRL_CMD.GET_DB_FILE:
                    {
                        foreach (var objArg in args)
                        {
                            if (objArg is string)
                            {
                                objReturn = CDatabaseController.Singleton.GetDbFile(objArg);
                                bRtn = true;
                                break;
                            }
                        }
                    }
                    break;
                // Ignores args and always reports success.
                case MGR_CTRL_CMD.GET_DB_DEFAULT_DIR:
                    {
                        objReturn = CDatabaseController.Singleton.DefaultDirectory;
                        bRtn = true;
                    }
                    break;
                // Like GET_DB_FILE, this reports true as soon as a string argument exists,
                // whatever GetDatabaseFiles returns.
                case MGR_CTRL_CMD.GET_DB_FILES:
                    {
                        foreach (var objArg in args)
                        {
                            if (objArg is string)
                            {
                                objReturn = CDatabaseController.Singleton.GetDatabaseFiles(objArg);
                                bRtn = true;
                                break;
                            }
                        }
                    }
                    break;
                case MGR_CTRL_CMD.GET_DB_FOLDER_LIST:
                    {
						if (objReturn is List<String>)
                        {
							objReturn = CDatabaseController.Singleton.GetDatabaseDirectories();
							// True only when at least one folder is listed; an empty list still
							// replaces objReturn.
							if(objReturn.Count > 0)
							{
								bRtn = true;
							}
                        }
                    }
                    break;
                case MGR_CTRL_CMD.GET_DB_SEARCH_FILES:
                    {
                        // The argument count picks the SearchFiles overload. Six or more use the
                        // six-argument form; two to five use the two-argument form and ignore the
                        // rest; fewer than two, or a null args array, return false. Only the first
                        // two arguments are type-checked, so for args ("a", "b", 1, 2) the
                        // two-argument form runs with "a" and "b".
                        if(args != null && args.Count() >= 6)
						{
							if(args[0] is String && args[1] is String)
							{
								objReturn = CDatabaseController.Singleton.SearchFiles(args[0], args[1], args[2], args[3], args[4], args[5]);
								bRtn = true;
							}
						}
						else if(args != null && args.Count() >= 2)
						{
							if(args[0] is String && args[1] is String)
							{
								objReturn = CDatabaseController.Singleton.SearchFiles(args[0], args[1]);
								bRtn = true;
							}
						}
                    }
                    break;
                // Takes the first string as the tag name and succeeds as soon as one is found,
                // whatever the lookup returns.
                case MGR_CTRL_CMD.GET_DB_GAMETAG_ID:
                    {
                        foreach (var objArg in args)
                        {
                            if (objArg is String)
                            {
                                objReturn = CDatabaseController.Singleton.GetGameTagID(objArg);
                                bRtn = true;
                                break;
                            }
                        }
                    }
                    break;
                // Takes the first Int32 as the tag ID; like the ID case, success does not depend
                // on the lookup's result.
                case MGR_CTRL_CMD.GET_DB_GAMETAG_NAME:
                    {
                        foreach (var objArg in args)
                        {
                            if (objArg is Int32)
                            {
                                objReturn = CDatabaseController.Singleton.GetGameTagName(objArg);
                                bRtn = true;
                                break;
                            }
                        }
                    }
                    break;
                // This case and the next always succeed and ignore args.
                case MGR_CTRL_CMD.GET_DB_GAMETAG_LIST:
                    {
                        objReturn = CDatabaseController.Singleton.GetGameTagList();
                        bRtn = true;
                    }
                    break;
                case MGR_CTRL_CMD.GET_DB_UPLOAD_TASK_LIST:
                    {
                        objReturn = CDatabaseController.Singleton.GetPreUploadTaskListFromDB();
                        bRtn = true;
                    }
                    break;
                // The first DateTime argument is the lookup key; arguments of other types are
                // skipped.
                case MGR_CTRL_CMD.GET_LIVE_EDITING_THUMBNAIL:
                    {
                        foreach (var objArg in args)
                        {
                            if (objArg is DateTime)
                            {
                                objReturn = CDatabaseController.Singleton.GetLiveEditingThumbnail(objArg);
                                bRtn = true;
                                break;
                            }
                        }
                    }
                    break;
                // The seeded string is passed by ref so the SDK can write the user information
                // into it, and the SDK's Boolean becomes the result.
                case MGR_CTRL_CMD.GET_FACEBOOK_USERINFO:
                    {
                        if (objReturn is String)
                        {
                            bRtn = SHAREDSDK.Cv2SharedSDK.Singleton.GetFacebookUserInfo(ref objReturn);
                        }
                    }
                    break;
                case MGR_CTRL_CMD.GET_FACEBOOK_OAUTH:
                    {
                        if (objReturn is String)
                        {
                            // The UNKNOWN start value is overwritten at once. Success means the
                            // SDK returned exactly the success value; the token itself, if any,
                            // arrives through objReturn.
                            MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR eServerError = MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_ERROR_UNKNOWN; 
                            eServerError = SHAREDSDK.Cv2SharedSDK.Singleton.GetFacebookAccessToken(ref objReturn);
							if(eServerError == MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_SUCCESS)
							{
								bRtn = true;
							}
                        }
                    }
                    break;
                case MGR_CTRL_CMD.GET_YOUTUBE_USERINFO:
                    {
                        if (objReturn is String)
                        {
                            bRtn = SHAREDSDK.Cv2SharedSDK.Singleton.GetYoutubeUserInfo(ref objReturn);
                        }
                    }
                    break;
                // Same success rule as the Facebook token case.
                case MGR_CTRL_CMD.GET_YOUTUBE_OAUTH:
                    {
                        if (objReturn is String)
                        {
							MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR eServerError = MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_ERROR_UNKNOWN; 
                            eServerError = SHAREDSDK.Cv2SharedSDK.Singleton.GetYoutubeAccessToken(ref objReturn);
							if(eServerError == MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_SUCCESS)
							{
								bRtn = true;
							}
                        }
                    }
                    break;
                // Same success rule as the Facebook token case.
                case MGR_CTRL_CMD.GET_YOUTUBE_REFRESH_TOKEN:
                    {
                        if (objReturn is String)
                        {
							MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR eServerError = MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_ERROR_UNKNOWN; 
                            eServerError = SHAREDSDK.Cv2SharedSDK.Singleton.GetYoutubeRefreshToken(ref objReturn);
							if(eServerError == MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_SUCCESS)
							{
								bRtn = true;
							}
                        }
                    }
                    break;
                // Same ref pattern as the Facebook user-info case.
                case MGR_CTRL_CMD.GET_TWITTER_USERINFO:
                    {
                        if (objReturn is String)
                        {
                            bRtn = SHAREDSDK.Cv2SharedSDK.Singleton.GetTwitterUserInfo(ref objReturn);
                        }
                    }
                    break;
                case MGR_CTRL_CMD.GET_TWITTER_OAUTH:
                    {
                        // Seeded with a TwitterOauthInfo rather than a string; the success rule is
                        // the same as in the other token cases.
                        if (objReturn is MgrControllayer.SharedSDKParam.TwitterOauthInfo)
                        {
							MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR eServerError = MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_ERROR_UNKNOWN; 
                            eServerError = SHAREDSDK.Cv2SharedSDK.Singleton.GetTwitterAccessToken(ref objReturn);
							if(eServerError == MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_SUCCESS)
							{
								bRtn = true;
							}
                        }
                    }
                    break;
                case MGR_CTRL_CMD.GET_UPLOAD_TASKS_NUM:
                    {
                        // Copies the SDK's task count into objReturn, which must be seeded with an
                        // Int32 such as 0. bRtn stays false even then, so callers read the value
                        // and not the result.
                        if (objReturn is Int32)
                        {
                            objReturn = SHAREDSDK.Cv2SharedSDK.Singleton.nUploadTasksNum;
                        }
                    }
                    break;
                case MGR_CTRL_CMD.GET_WED_UNFINISHED_UPLOAD_TASKS_NUM:
                    {
                        // The first Int32 argument is cast to the shared-web enum to choose the
                        // service; a value boxed as that enum type fails the is Int32 test and is
                        // skipped.
                        foreach (var objArg in args)
                        {
                            if (objArg is Int32)
                            {
                                objReturn = SHAREDSDK.Cv2SharedSDK.Singleton.GetWebUnfinishedUploadTask((MgrControllayer.SharedSDKParam.GARVIDEX_SHARED_WEB)objArg);
                                bRtn = true;
                                break;
                            }
                        }
                    }
                    break;
                // This case and the next fill objReturn through the SDK by ref and leave the
                // result false.
                case MGR_CTRL_CMD.GET_FIRST_UPLOAD_TASK_FILE_STATE:
                    {
                        if (objReturn is MgrControllayer.SharedSDKParam.FILE_UPLOAD_STATE)
                        {
                            SHAREDSDK.Cv2SharedSDK.Singleton.GetFirstUploadTaskFileState(ref objReturn);
                        }
                    }
                    break;
                case MGR_CTRL_CMD.GET_CHECK_FIRST_UPLOAD_TASK_FINISH:
                    {
                        if (objReturn is Boolean)
                        {
                            SHAREDSDK.Cv2SharedSDK.Singleton.CheckFirstUploadTaskFinish(ref objReturn);
                        }
                    }
                    break;
                case MGR_CTRL_CMD.GET_TASK_UPLOAD_PROGRESS:
                    {
                        // The caller's dictionary is both input and output. FileName and Web are
                        // read from it, Web is converted as in SET_TASK_FILE_STATE, and both keys
                        // must be present or the indexer throws.
                        if (objReturn is Dictionary<String, String>)
                        {
                            MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR eServerError = MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_ERROR_UNKNOWN; 
                            Dictionary<String, String> dirTask = (Dictionary<String, String>)objReturn;
                            String strFilename = dirTask["FileName"];
                            MgrControllayer.SharedSDKParam.GARVIDEX_SHARED_WEB eWeb = (MgrControllayer.SharedSDKParam.GARVIDEX_SHARED_WEB)Convert.ToInt32(dirTask["Web"]);
                            Double dNow = 0.0;
                            Double dTotal = 0.0;
                            eServerError = SHAREDSDK.Cv2SharedSDK.Singleton.GetUploadFileProgress(strFilename, eWeb, ref dNow, ref dTotal);
							if(eServerError == MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_SUCCESS)
							{
								bRtn = true;
							}
                            // Written whatever the SDK returned, using the current culture's
                            // number format. For example, dNow 512 and dTotal 2048 come back as
                            // "512" and "2048", from which a caller can derive 25 percent. Because
                            // dirTask is the caller's own dictionary, the new keys are visible
                            // without reading objReturn.
                            dirTask["dNow"] = dNow.ToString();
                            dirTask["dTotal"] = dTotal.ToString();
                            objReturn = dirTask;
                        }
                    }
                    break;
                case MGR_CTRL_CMD.GET_UPLOAD_TASK_LIST:
                    {
                        // The seeded list is passed by ref for the SDK to fill or replace; the
                        // result stays false.
                        if (objReturn is List<MgrControllayer.SharedSDKParam.UploadFileInfo>)
                        {
                            SHAREDSDK.Cv2SharedSDK.Singleton.GetUploadTaskList(ref objReturn);
                        }
                    }
                    break;
					
                case MGR_CTRL_CMD.FORMAT_COMPARED:
                    {
                        // Tests the file-name part of the first string path with the watcher's
                        // target check. On a match, the parent directory is refreshed before the
                        // file is fetched, so the lookup sees the refreshed directory. For
                        // "C:\clips\a.mp4" the test sees "a.mp4" and the refresh covers
                        // "C:\clips". A non-matching file returns false and leaves objReturn as it
                        // was.
                        foreach (var objArg in args)
                        {
                            if (objArg is String)
                            {
                                if (CDatabaseController.Singleton.Watcher.IsTargetFile(System.IO.Path.GetFileName(objArg)))
                                {
                                    CDatabaseController.Singleton.RefreshDirectory(System.IO.Path.GetDirectoryName(objArg));
                                    objReturn = CDatabaseController.Singleton.GetDbFile(objArg);
                                    bRtn = objReturn != null;
                                }
                                break;
                            }
                        }
                    }
                    break;
                case MGR_CTRL_CMD.UPDATE_DIRTREE:
                    {
                        // Refreshes the first string path, then reads its directory back; success
                        // means a non-null directory.
                        foreach (var objArg in args)
                        {
                            if (objArg is String)
                            {
                                CDatabaseController.Singleton.RefreshDirectory(objArg);
                                objReturn = CDatabaseController.Singleton.GetDbDirectory(objArg);
                                bRtn = objReturn != null;
                                break;
                            }
                        }
                    }
                    break;
                case MGR_CTRL_CMD.RELEASE_UPLOAD_TASK_LIST:
                    {
                        // Passes the seeded list by ref to the SDK's release call and leaves the
                        // result false.
                        if (objReturn is List<MgrControllayer.SharedSDKParam.UploadFileInfo>)
                        {
							SHAREDSDK.Cv2SharedSDK.Singleton.ReleaseUploadTaskList(ref objReturn);
                        }
                    }
                    break;

                // Codes handled only by SetCommand also land here and return false.
                default:
                    {
                        CAVerDebug.Log("Unknow command={0}", eCmd);
                    }
                    break;
            } // switch (eCmd)

            CAVerDebug.Log("- GetCommand return={0}", bRtn);

            return bRtn;
        }


        /// <summary>
        /// Forwards to the event manager singleton; if that is null, the handler is not registered
        /// and no error is reported.
        /// </summary>
        public void RegEvent(MGR_CTRL_EVENT_ID eEID, EventHandler eHandler)
        {
            CAVerDebug.Log("+ RegEvent event id={0}", eEID);

            if (CMgrEventManager.Singleton != null)
            {
                CMgrEventManager.Singleton.RegEvent(eEID, eHandler);
            }

            CAVerDebug.Log("- RegEvent");
        }

        /// <summary>
        /// Counterpart of RegEvent; a null event manager makes it a no-op with no error.
        /// </summary>
        public void UnRegEvent(MGR_CTRL_EVENT_ID eEID, EventHandler eHandler)
        {
            CAVerDebug.Log("+ UnRegEvent event id={0}", eEID);

            if (CMgrEventManager.Singleton != null)
            {
                CMgrEventManager.Singleton.UnRegEvent(eEID, eHandler);
            }

            CAVerDebug.Log("- UnRegEvent");
        }

    }

}
