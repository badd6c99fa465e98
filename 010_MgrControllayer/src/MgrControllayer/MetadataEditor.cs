/*
 * Reads and writes the title, the comment and a custom "ldes" description atom of MP4 files
 * through TagLib. Every method acts only when strFileType equals ".MP4" exactly, case included.
 * Otherwise they return false, an empty string or an empty array. Each call opens the file again
 * from strFilePath, so nothing is cached between calls.
 */
using TagLib;
using TagLib.Mpeg4;
using static MgrControllayer.CMgrControllayer;

namespace MgrControllayer
{
	public sealed class MetadataEditor
	{
		static public bool SetFileMetadata(MetadataOfFile structMF)
		{
			if (".MP4" == structMF.strFileType)
			{
				TagLib.File newFile = TagLib.File.Create(structMF.strFilePath);
				newFile.Tag.Title = structMF.strFileName;
				TagLib.Mpeg4.AppleTag tag = (TagLib.Mpeg4.AppleTag)newFile.GetTag(TagTypes.Apple);
				// Data-box flag 1 marks the payload as UTF-8 text, matching the encoding used for
				// the bytes.
				TagLib.Mpeg4.AppleDataBox box = new TagLib.Mpeg4.AppleDataBox(TagLib.ByteVector.FromString(structMF.strFileDescription, TagLib.StringType.UTF8), 1);
				// SetData replaces every existing ldes box with this single box.
				tag.SetData(BOXTYPE_LDES, new TagLib.Mpeg4.AppleDataBox[] { box});
				newFile.Tag.Comment = structMF.strFileComment;
				newFile.Save();
				newFile.Dispose();
				return true;
			}
			return false;
		}
		static public string GetFileName(MetadataOfFile structMF)
		{
			string retFilename = "";
			if (".MP4" == structMF.strFileType)
			{
				TagLib.File newFile = TagLib.File.Create(structMF.strFilePath);
				retFilename = newFile.Tag.Title;
			}
			return retFilename;
		}
		static public string[] GetFileDescription(MetadataOfFile structMF)
		{
			string[] strings = new string[0];
			if (".MP4" == structMF.strFileType)
			{
				TagLib.File newFile = TagLib.File.Create(structMF.strFilePath);
				TagLib.Mpeg4.AppleTag tag = (TagLib.Mpeg4.AppleTag)newFile.GetTag(TagTypes.Apple);
				// GetText returns the text of every ldes data box, which is why the result is an
				// array.
				strings = tag.GetText(BOXTYPE_LDES);
			}
			return strings;
		}
		static public string GetFileComment(MetadataOfFile structMF)
		{
			string retComment = "";
			if (".MP4" == structMF.strFileType)
			{
				TagLib.File newFile = TagLib.File.Create(structMF.strFilePath);
				retComment = newFile.Tag.Comment;
			}
			return retComment;
		}

		/// <summary>
		/// The four-character atom type, converted implicitly from the string.
		/// </summary>
		static ReadOnlyByteVector BOXTYPE_LDES = "ldes";
	}
}
