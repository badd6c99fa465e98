namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// Base of the program's view models: a property setter calls OnPropertyChanged with the
    /// property's name so that the bindings of the views read it again. The same contract as
    /// TelreNor's BaseViewModel (007), which holds it; the program's view models name it ViewModel.
    /// </summary>
    public class ViewModel : BaseViewModel
    {
        /// <summary>
        /// the audio format of a record profile (the Tag of its audio-format item): AAC, or PCM (the capture page
        /// warns about a Dolby source recorded in PCM)
        /// </summary>
        public enum AudioFormatDesign
        {
            AAC = Controllayer.REGISTRY.CONSTANCES.GARVIDEX_ENCODE_AUDIO_CODEC.GARVIDEX_AUDIO_CODEC_AAC,
            PCM = Controllayer.REGISTRY.CONSTANCES.GARVIDEX_ENCODE_AUDIO_CODEC.GARVIDEX_AUDIO_CODEC_PCM,
        }
    }
}
