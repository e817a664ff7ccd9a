/*
 * Holds a father's number, password and a token string.
 */
namespace CalneRix.Models
{
    public class Father
    {
        public string Father_Pass { get; set; }
        public string father_no { get; set; }
        public string Token { get; set; }
        public Father()
        {

        }
    }
}
