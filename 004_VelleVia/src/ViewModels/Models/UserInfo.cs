namespace VelleVia.ViewModels.Models
{
    /// <summary>
    /// The signed-in user as the web service describes them at sign-in.
    /// </summary>
    public class UserInfo
    {
        public string Id { get; set; }

        public string Email { get; set; }

        public string Name { get; set; }

        public Company Company { get; set; }

        public License License { get; set; }
    }
}
