/*
 * Holds one receipt's number, payment, payment type and description behind upper-case properties,
 * plus a message set through a constructor.
 */
namespace CalneRix.Models
{
	public class Receipt
	{
		private string number;
		private string payment;
		private string paymentType;
		private string description;

		public Receipt (string msg) { Msg = msg; }
		public Receipt()
		{
		}
		// ESALNO
		public string ESALNO { get => number; set => number = value; }
		// MADFO
		public string MADFO { get => payment; set => payment = value; }
		// SANO
		public string SANO { get => paymentType; set => paymentType = value; }
		// NOTES
		public string NOTES { get => description; set => description = value; }
		/// <summary>
		/// Msg is a plain auto-property, separate from the four backed fields.
		/// </summary>
		public string Msg { get; set; }
	}
}
