/*
 * Holds one stream profile's YouTube settings as public fields, which the registry helper fills
 * and saves; the nullable ints can hold null where a flag has no value.
 */
namespace RECentral.REGISTRY
{
    public class CRegStreamYoutubeInfo
    {
        public string Title;
        public string Description;
        public string Tags;
        public int Category;
        public int Privacy;
        public int? bIsEnableLowLatency;
        public int? bIsEnableEmbed;
        public int? bIsEnableDvr;
        public int? bIsRecordFromStart;

        //4.2
        public bool bEnableYoutube2UpdateTitleDescription;
    }
}
