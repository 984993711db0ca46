/*
 * Picks a playlist reader by file format, checking W3U first, then XSPF, then falling back to M3U.
 * A missing XSPF file sets bNoFileError and yields null.
 */
namespace ChList.Import {
	public class ListFormatsManager {
		public static System.Collections.Generic.List<BaseTypes.Channel> Import(ImportParams pr, M3uFormat.M3uFileInfo fileInfo) {
			System.Collections.Generic.List<BaseTypes.Channel> chResult;
			if (W3U.IsW3U(pr.File)) {
				W3U.W3UInfo w3uInfo = new W3U.W3UInfo();
				chResult = W3U.ReadChannels(pr, w3uInfo);
			}
			else if (XspfImport.IsXspf(pr.File)) {
				if (pr.File.IsExists()) {
					chResult = XspfImport.Import(pr.File, pr.DevID, out fileInfo.ListCaption);
				}
				else {
					pr.bNoFileError = true;
					chResult = null;
				}
			}
			else {
				chResult = M3uFormat.ReadChannelsFromM3u(pr, fileInfo);
			}
			return chResult;
		}
	}
}
