using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Serilog;
using VelleVia.Provider;
using VelleVia.Provider.Api;
using VelleVia.Provider.Models;
using VelleVia.ViewModels.Models;

namespace VelleVia.Utils;

/// <summary>
/// The user's settings, kept in UserData.json in the user folder, and the signed-in user. The web
/// service's token is stored there encrypted, so a later start signs in again without credentials.
/// </summary>
public class UserDataProvider : IUserDataProvider
{
    private const string FileName = "UserData.json";
    private readonly ICyvovioApiProvider _cyvovioApiProvider;
    private readonly ILogger _logger;

    public UserDataProvider(ICyvovioApiProvider cyvovioApiProvider, ILogger logger)
    {
        _cyvovioApiProvider = cyvovioApiProvider;
        _logger = logger;
    }

    public UserData Data { get; set; } = new();
    public UserInfo? UserInfo { get; set; }

    private static string FilePath => Path.Combine(AssistData.UserFolder, FileName);

    /// <summary>
    /// A missing or unreadable file leaves the defaults.
    /// </summary>
    public void LoadData()
    {
        if (!File.Exists(FilePath))
        {
            return;
        }

        try
        {
            Data = JsonConvert.DeserializeObject<UserData>(File.ReadAllText(FilePath)) ?? new UserData();
        }
        catch (Exception e)
        {
            _logger.Error(e, "Could not read the user data from {FilePath}", FilePath);
        }
    }

    /// <summary>
    /// Writes the settings with the current token, encrypted; signed out, no token is kept.
    /// </summary>
    public void SaveData()
    {
        Data.Token = string.IsNullOrEmpty(TokenProvider.Token) ? null : TokenProvider.GetEncryptedToken;
        Directory.CreateDirectory(AssistData.UserFolder);
        File.WriteAllText(FilePath, JsonConvert.SerializeObject(Data, Formatting.Indented));
    }

    public void TryLoginWithToken()
    {
        if (string.IsNullOrEmpty(Data.Token))
        {
            return;
        }

        string token;
        try
        {
            token = TokenProvider.DecryptedToken(Data.Token);
        }
        catch (Exception e)
        {
            _logger.Error(e, "The stored token could not be decrypted");
            return;
        }

        (Cyvovio.Core.ResponseMessage result, Jsonata.Net.Native.Json.JToken user) response;
        try
        {
            response = _cyvovioApiProvider.GetUserInfo(token).ConfigureAwait(false).GetAwaiter().GetResult();
        }
        catch (Exception e)
        {
            // Without the web service the add-in starts signed out.
            _logger.Warning(e, "The web service could not be reached to sign in with the stored token");
            return;
        }

        var (result, user) = response;
        if (!result.IsSuccessful)
        {
            _logger.Warning("Signing in with the stored token failed: {Message}", result.Message);
            return;
        }

        TokenProvider.Token = token;
        UserInfo = JsonConvert.DeserializeObject<UserInfo>(user.ToFlatString());
    }

    /// <summary>
    /// Wrong credentials leave the user signed out as before; the reason is logged.
    /// </summary>
    public void Login(string email, string password)
    {
        var logInModel = new LogInModel
        {
            Username = email,
            Password = password,
            RevitVersion = AssistData.RevitVersion,
            PluginVersion = VelleViaConstants.Version
        };
        var (result, user) = _cyvovioApiProvider.LogIn(logInModel).ConfigureAwait(false).GetAwaiter().GetResult();
        if (!result.IsSuccessful)
        {
            _logger.Warning("Sign-in of {Email} failed: {Message}", email, result.Message);
            return;
        }

        var userJson = JObject.Parse(user.ToFlatString());
        TokenProvider.Token = (string)userJson["token"];
        UserInfo = userJson.ToObject<UserInfo>();
        SaveData();
    }

    public void Logout()
    {
        TokenProvider.Token = string.Empty;
        UserInfo = null;
        SaveData();
    }

    public class UserData
    {
        public bool OnlyValidateActiveElements { get; set; }

        /// <summary>
        /// The discipline last chosen in the rules panel; null until one is chosen.
        /// </summary>
        public string? LastSelectedDisciplineId { get; set; }

        /// <summary>
        /// The web service's token, encrypted (TokenProvider.GetEncryptedToken).
        /// </summary>
        public string? Token { get; set; }
    }
}
