/*
 * Holds one absence record with type, period and date, and turns the date into display text,
 * falling back to a stored string if formatting throws.
 */
using System;
namespace CalneRix.Models
{
	public class Absence
	{
        private string date;
        private string type;
        private string period;

        public Absence()
        {
        }
        public Absence(string msg) { Msg = msg; }
        public DateTime Absence_date { get; set; }
		public string Absence_TYPE { get => type; set=> type = value; }
		public string Period { get => period; set=> period = value; }
		/// <summary>
		/// Setting DateToDisplay stores only the fallback text; reading it formats Absence_date
		/// instead, so the set value is read back just when formatting fails.
		/// </summary>
		public string DateToDisplay { get { return GetFormatedDate(); } set { date = value; } }
        public string Msg { get; set; }

        string GetFormatedDate()
        {
            try
            {
                // Round-trips the date through its current-culture string, then writes it as
                // dd/MM/yyyy under the ar-IQ culture.
                DateTime d = DateTime.Parse(Absence_date.ToString());

                return d.ToString("dd/MM/yyyy", new System.Globalization.CultureInfo("ar-IQ"));
            }
            catch
            {
                return date;
            }
        }
    }
}
