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
    }
}
