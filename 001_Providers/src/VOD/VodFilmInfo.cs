using System;
using System.Collections.Generic;

namespace VOD
{
    /// <summary>
    /// Descriptive data of a film (VodFilm._FilmInfo).
    /// </summary>
    public class VodFilmInfo
    {
        public string _Caption = "";
        public string OrigenalCaption = "";
        public string ShortDescription = "";
        public string LongDescription = "";
        public int Year;
        public string Country = "";
        public string Director = "";
        public string Scenario = "";
        public string Actors = "";
        public string Studio = "";
        public string Awards = "";
        public string ImdbRate = "";
        public string KinoPoiskRate = "";
        public string MpaaRate = "";
        public DateTime DateInProviderBase = DateTime.MinValue;
        public bool bParentControl = false;
        public List<VodGenre> Genres = new List<VodGenre>();

        /// <summary>
        /// The longest description there is: the long one, else the short one ("" when none).
        /// </summary>
        public string GetMaxDescription()
        {
            if (!string.IsNullOrEmpty(LongDescription))
                return LongDescription;
            return ShortDescription ?? "";
        }

        /// <summary>
        /// The facts of the film as lines "Name: value" (original title, year, country, genres,
        /// director, scenario, actors, studio, awards, ratings), the empty ones left out. The
        /// start offset of every line is added to lineStarts (the UI may set the names in bold).
        /// withCaption puts the title first; withShortDescription ends with the short description.
        /// </summary>
        public string CollectAdditionDescriptionText(List<int> lineStarts, bool withCaption, bool withShortDescription)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            System.Action<string, string> add = (name, value) =>
            {
                if (string.IsNullOrEmpty(value))
                    return;
                if (sb.Length > 0)
                    sb.Append('\n');
                if (lineStarts != null)
                    lineStarts.Add(sb.Length);
                sb.Append(name.Length > 0 ? name + ": " + value : value);
            };
            if (withCaption)
                add("", _Caption);
            add("Original title", OrigenalCaption);
            add("Year", Year > 0 ? Year.ToString() : "");
            add("Country", Country);
            List<string> genres = new List<string>();
            foreach (VodGenre g in Genres)
            {
                if (g != null && !string.IsNullOrEmpty(g.Caption))
                    genres.Add(g.Caption);
            }
            add("Genre", string.Join(", ", genres));
            add("Director", Director);
            add("Scenario", Scenario);
            add("Actors", Actors);
            add("Studio", Studio);
            add("Awards", Awards);
            add("IMDb", ImdbRate);
            add("KinoPoisk", KinoPoiskRate);
            add("MPAA", MpaaRate);
            if (withShortDescription)
                add("", ShortDescription);
            return sb.ToString();
        }
    }
}
