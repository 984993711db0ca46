/*
 * Holds a series caption and its film files, which start empty.
 */
using System.Collections.Generic;

namespace VOD
{
		public class VodSeries
		{
			public List<VodFilmFile> Files = new List<VodFilmFile>();
			public string Caption;

		}
}
