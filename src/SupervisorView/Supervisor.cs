/*
 * Holds one supervisor note with its author, text and date, and turns the date into display text
 * with a fallback string.
 */
using System;
namespace CalneRix.SupervisorView
{
	public class Supervisor

	{ public Supervisor()
			{

			}
		private string date;
		private string name;
		private string note;
		public Supervisor (string msg) { Msg = msg; }
		public DateTime DATEMO { get; set; }
		public string USERX { get { return name; } set { name = value; } }
		public string NOTEX { get { return note; } set { note = value; } }
		public string Msg { get; set; }
		/// <summary>
		/// Reading formats DATEMO as dd/MM/yyyy under ar-IQ; the set value is returned only if that
		/// formatting throws.
		/// </summary>
		public string DateToDisplay { get { return GetFormatedDate(); } set { date = value; } }
		string GetFormatedDate()
		{
			try
			{
				DateTime d = DateTime.Parse(DATEMO.ToString());

				return d.ToString("dd/MM/yyyy", new System.Globalization.CultureInfo("ar-IQ"));
			}
			catch
			{
				return date;
			}
		}
	}
}
