/*
 * Three public enums classify scenes, sources and what a selection refers to; each value is
 * numbered implicitly from zero in declaration order.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.TextFormatting;

namespace VIEW.USER_CONTROL
{
    public enum SCENE_TYPE
    {
        TYPE_NORMAL,
        TYPE_BASIC,
        TYPE_RECORD,
        TYPE_STREAM,
        TYPE_CHAT,
        TYPE_AWAY,
        /// <summary>
        /// The automatic variants come after the manual ones, so inserting a member earlier would
        /// shift their implicit numbers.
        /// </summary>
        TYPE_AUTO_BASIC,
        TYPE_AUTO_STREAM,
        TYPE_AUTO_STREAM_WORD,
        TYPE_AUTO_STREAM_WORD_DEVICE
    };

    public enum SOURCE_TYPE
    {
        TYPE_DEVICE,
        TYPE_SCREENCAP,
        TYPE_VIDEO,
        TYPE_IMAGE,
        TYPE_TEXT,
        TYPE_WEBPAGE
    };

    public enum SELECTION_TYPE
    {
        TYPE_SCENE,
        TYPE_SOURCE,
    }
}
