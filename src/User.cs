namespace CalneRix
{
    /// <summary>
    /// User record that InitiatePage rebuilds from saved JSON text. Father_ID and Father_Pass read
    /// and write the private id and password fields, so the JSON keys follow the property names,
    /// not the field names.
    /// </summary>
    public class User
    {
        private string id;

        private string username;

        private string password;

        public string Username
        {
            get
            {
                return username;
            }

            set
            {
                username = value;
            }
        }

        public string Father_Pass
        {
            get
            {
                return password;
            }

            set
            {
                password= value;
            }
        }

        public string fatherNo { get; set; }

        public string Father_ID
        {
            get
            {
                return id;
            }

            set
            {
                id= value;
            }
        }

        public string Token { get; set; }
    }
}
