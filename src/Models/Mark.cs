/*
 * Holds one subject mark with its degree, minimum, maximum and date, and turns the date into
 * display text with a fallback string.
 */
using System;
namespace CalneRix.Models
{
	public class Mark
	{
        private string date;
        public string SUBJECT { get; set; }
        public string DEGREE1 { get; set; }
        public string MINX { get; set; }
        public string MAXX { get; set; }
        public DateTime DATEX { get; set; }
        /// <summary>
        /// Reading returns DATEX as dd/MM/yyyy under ar-IQ; the set value comes back only when that
        /// formatting throws.
        /// </summary>
        public string DateToDisplay { get { return GetFormatedDate(); } set { date = value; } }
        public string Msg { get; set; }
        public Mark(string msg) { Msg = msg; }
		public Mark()
		{
		}
        string GetFormatedDate()
        {
            try
            {
                DateTime d = DateTime.Parse(DATEX.ToString());

                return d.ToString("dd/MM/yyyy", new System.Globalization.CultureInfo("ar-IQ"));
            }
            catch
            {
                return date;
            }
        }
    }
}
