namespace VelleVia.ViewModels.Models
{
    /// <summary>
    /// The signed-in user as the web service describes them at sign-in: their company and licence.
    /// </summary>
    public class UserInfo
    {
        public Company Company { get; set; }

        public License License { get; set; }
    }
}
