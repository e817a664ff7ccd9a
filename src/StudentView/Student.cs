/*
 * Holds a student's name, number, remainder, activity and father ID, each starting as an empty
 * string, plus a message.
 */
namespace CalneRix.StudentView
{
	public class Student
	{
        /// <summary>
        /// IsNew is a string starting as "False", not a bool; IsRelief has no initializer and
        /// starts null.
        /// </summary>
        public string IsNew { get; set; } = "False";
		private string name="";
		private string number="";
		private string remainder = "";
		private string activity = "";
		private string father_ID = "";
		public Student()
		{
		}
		public Student(string msg) { Msg = msg; }

		public string Name {get => name; set=>name = value;}
		public string Number {get => number; set=>number = value;}
		public string Remainder {get =>remainder; set=>remainder = value;}
		public string Activity {get =>activity; set=>activity = value;}
		public string Msg { get; set; }
		public string Father_ID {get =>father_ID; set=>father_ID = value;}
		public string IsRelief { get; set; }
	}
}
