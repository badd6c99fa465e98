using System.Threading.Tasks;

namespace MgrControllayer
{
    /// <summary>
    /// Command codes for the manager control layer. Only NONE and SAMPLE have fixed values; every
    /// other member is one more than the member before it. Adding or reordering a member anywhere
    /// but directly before SAMPLE renumbers every member after it.
    /// </summary>
    public enum MGR_CTRL_CMD : int
    {
        /// <summary>
        /// Zero is the value of an unset field of this type, so it stands for no command.
        /// </summary>
        NONE = 0,
        //Main
        SET_FILE_METADATA, //SetFileMetadataParam
        GET_FILE_METADATA, //GetFileMetadataParam
        SET_AUTH_PROXY,
        SET_FACEBOOK_OAUTH_CLEAR, //Clear FS token
        SET_FACEBOOK_UPLOAD_VIDEO,/*FaceBookUploadVideoParam*/
        SET_FACEBOOK_UPLOAD_PHOTO,/*FaceBookUploadPhotoParam*/
        SET_FACEBOOK_UPLOAD_URLLINK,/*FaceBookUploadUrlLinkParam*/
        SET_FACEBOOK_OAUTH,/*FacebookMainCtrlSetOAuthParam*/
        SET_YOUTUBE_OAUTH_CLEAR, /*None*/
        SET_YOUTUBE_UPLOAD_VIDEO, /*StreamYouTubeUploaderParam*/
        SET_YOUTUBE_OAUTH, /*StreamYouTubeOauthParam*/
        SET_TWITTER_OAUTH_CLEAR, /*TwitterSetOauthClearParam*/
        SET_TWITTER_UPLOAD_PHOTO, /*TwitterUploadPhotoParam*/
        SET_TWITTER_OAUTH, /*TwitterSetOauthParam*/

        //Task
        SET_FIRST_UPLOAD_TASK_FILE_STATE,/*FirstUploadTaskFileStateParam*/
        SET_TASK_FILE_STATE,/*TaskFileStateParam*/
        SET_UPLOAD_TASK_UNINITUPLOADER,
        SET_UPLOADING_TASK_STOP,
        SET_START_UPLOAD,
        SET_THIS_TASK_INGORE,/*TaskIngoreParam*/
        RELEASE_UPLOAD_TASK_LIST,
        SET_TASK_LIST_STATUS_CALLBACK,

        //DataBase
        SET_DB_CREATE_DATABASE,
        SET_DB_REMOVE_DATABASE,
        SET_DB_COPY_DATABASE,
        SET_DB_MOVE_DATABASE,
        SET_DB_FILTERS,
        SET_DB_AUTO_SYNC,
        SET_DB_DELETE_FILE,
        SET_DB_DELETE_DIR,
        SET_DB_UPDATE_DBFILE,
        SET_DB_MODIFY_GAMETAG,
        SET_DB_ADD_UPLOAD_TASK,
        SET_DB_CLEAR_UPLOAD_TASK_LIST,
        SET_DB_Delete_UPLOAD_TASK_LIST,

        GET_DB_UPLOAD_TASK_LIST,
        GET_DB_DEFAULT_DIR,
        GET_DB_FILES,

        GET_DB_FILE,
        GET_DB_FOLDER_LIST,
        GET_DB_SEARCH_FILES,
        GET_DB_THUMBNAIL,
        GET_DB_SUBDIRECTORIES,
        GET_DB_DIRECTORY,
        GET_DB_GAMETAG_ID,
        GET_DB_GAMETAG_NAME,
        GET_DB_GAMETAG_LIST,

        //DataBase Thumbnail
        SET_DB_CREATE_THUMBNAIL_DATABASE,
        SET_DB_REMOVE_THUMBNAIL_DATABASE,
        SET_LIVE_EDITING_THUMBNAIL,
        GET_LIVE_EDITING_THUMBNAIL,
        DELETE_LIVE_EDITING_THUMBNAILS,
        //Web
        GET_FACEBOOK_USERINFO,
        GET_FACEBOOK_OAUTH,
        GET_YOUTUBE_USERINFO,
        GET_YOUTUBE_OAUTH,
        GET_YOUTUBE_REFRESH_TOKEN,
        GET_TWITTER_USERINFO,
        GET_TWITTER_OAUTH,

        //Task
        GET_UPLOAD_TASKS_NUM,
        GET_WED_UNFINISHED_UPLOAD_TASKS_NUM,
        GET_FIRST_UPLOAD_TASK_FILE_STATE,/*FirstUploadTaskFileStateResult*/
        GET_CHECK_FIRST_UPLOAD_TASK_FINISH,
        GET_TASK_UPLOAD_PROGRESS,
        GET_UPLOAD_TASK_LIST,

        //Folder watcher events of the management page
        GET_SUPPORT_FORMAT, /*Set: true when the library's file types are set*/
        FORMAT_COMPARED, /*Get: a file of those types, synced into its library: DbFile*/
        /// <summary>
        /// The implicit numbering must stay below 255. A member that reaches 255 would share
        /// SAMPLE's value, and C# allows that without an error.
        /// </summary>
        UPDATE_DIRTREE, /*Get: a new folder, synced into its library: DbDirectory*/

        //Sample

        SAMPLE = 255,

    }

    /// <summary>
    /// These IDs are also numbered implicitly from NONE, so add new IDs at the end to keep the
    /// existing values.
    /// </summary>
    public enum MGR_CTRL_EVENT_ID : int
    {
        NONE = 0,
        SAMPLE,
        /* File system notify events */
        FILE_SYSTEM_CHANGED,
        FILE_SYSTEM_RENAME
    }
}
