/*
 * Row of the SQLite Language table that holds the chosen language.
 */
using SQLite;

namespace CrimeFreeLandaria
{
    [Table("Language")]
    public class Language
    {
        public string LanguageSelected { get; set; }
    }
}
