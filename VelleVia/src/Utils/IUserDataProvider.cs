/*
 * Holds user data and optional user info, loads and saves that data, and logs in with a token or
 * with credentials, or logs out.
 */
using VelleVia.ViewModels.Models;

namespace VelleVia.Utils;
public interface IUserDataProvider
{
    UserDataProvider.UserData Data     { get; set; }
    UserInfo?                 UserInfo { get; set; }

    void LoadData ();
    void SaveData ();
    
    void TryLoginWithToken ();
    void Login ( string email , string password );
    void Logout ();

}
