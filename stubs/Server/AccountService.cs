// Stand-in for the account service (Melvevia: /core, /namegen, /preferences and /statestorage, each under api/1): identities, tokens, profiles, display names, preferences and state kept in memory; its legal pages; the mail it sends kept in an outbox.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace Server
{
    /// <summary>
    /// A token is "account id|scopes|nonce" and goes in the Authorization header as it is. Registering an identity
    /// gives a token that may set the password and create the profile; creating the profile, or logging in to an
    /// identity that has one, gives the sign-in token ("magiswords.authn"), which the user, display name, preferences
    /// and state calls need. Errors answer {"errors": [{"field", "error", "message"}]}. A profile in a country that
    /// needs a parent's consent (the US) is a COPPA account: its contact address gets a confirmation code to send back.
    /// Mail is not sent anywhere: GET /outbox?to=address lists what went to the address.
    /// </summary>
    public sealed class AccountService
    {
        private const string SignIn = "magiswords.authn";
        private const string UpdatePassword = "magiswords.updatepassword";
        private const string CreateProfile = "magiswords.createprofile";
        private const int CoppaDays = 14;

        private static readonly string[] CoppaCountries = { "US" };

        /// <summary>The legal documents by region; a region's pair is what a user there accepts.</summary>
        private static readonly string[] Regions = { "EN_US", "DE_DE", "EN_APAC" };

        /// <summary>The name parts by locale: first names, then middle names.</summary>
        private static readonly Dictionary<string, string[][]> Names = new Dictionary<string, string[][]>
        {
            { "EN", new[] { new[] { "Brave", "Swift", "Mighty", "Clever" }, new[] { "Dragon", "Falcon", "Knight", "Wizard" } } },
            { "DE", new[] { new[] { "Tapfer", "Flink", "Stark", "Klug" }, new[] { "Drache", "Falke", "Ritter", "Zauberer" } } },
        };

        private static readonly Dictionary<string, string> Locales = new Dictionary<string, string> { { "EN", "English" }, { "DE", "Deutsch" } };

        private static readonly JsonSerializerOptions Wire = new JsonSerializerOptions
        {
            PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
            PropertyNameCaseInsensitive = true,
            DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
        };

        private readonly Dictionary<string, Account> _accounts = new Dictionary<string, Account>();
        private readonly Dictionary<string, Grant> _tokens = new Dictionary<string, Grant>();
        private readonly Dictionary<string, Account> _resetTokens = new Dictionary<string, Account>();
        private readonly List<Mail> _outbox = new List<Mail>();

        #region Identity and profile (core)

        /// <summary>POST core identity: a new identity per principal, answered with a token to set its password and create its profile.</summary>
        public Answer Register(Request request)
        {
            Identity identity = Read<RegisterBody>(request).IdentityRequests?.FirstOrDefault();
            if (identity == null || string.IsNullOrEmpty(identity.Principal) || string.IsNullOrEmpty(identity.Credential))
            {
                return Error(HttpStatusCode.BadRequest, "validation.failed", "A principal and a credential are required");
            }
            if (_accounts.ContainsKey(identity.Principal))
            {
                return Error(HttpStatusCode.Conflict, "identity.already.in.use", "Identity " + identity.Principal + " exists");
            }
            Account account = new Account { Id = Guid.NewGuid().ToString(), Principal = identity.Principal, Credential = identity.Credential };
            _accounts[account.Principal] = account;
            return Token(account, UpdatePassword, CreateProfile);
        }

        /// <summary>POST core identity/password: sets the credential of the token's own identity.</summary>
        public Answer SetPassword(Request request)
        {
            return With(request, UpdatePassword, account =>
            {
                Identity identity = Read<Identity>(request);
                if (identity.Principal != account.Principal || string.IsNullOrEmpty(identity.Credential))
                {
                    return Error(HttpStatusCode.BadRequest, "validation.failed", "Only the token's identity gets a new credential");
                }
                account.Credential = identity.Credential;
                return new Answer(HttpStatusCode.OK, null);
            });
        }

        /// <summary>POST core user: the profile (contact address, language, country, accepted documents), answered with the sign-in token.</summary>
        public Answer AddProfile(Request request)
        {
            return With(request, CreateProfile, account =>
            {
                ProfileBody body = Read<ProfileBody>(request);
                Dictionary<string, string> attributes = body.Attributes?.Magiswords ?? new Dictionary<string, string>();
                if (account.Profile != null || body.Address == null || string.IsNullOrEmpty(body.Address.Country)
                    || !attributes.ContainsKey("contact_email"))
                {
                    return Error(HttpStatusCode.BadRequest, "validation.failed", "One profile with a country and a contact_email");
                }
                account.Profile = new Profile { Country = body.Address.Country, Attributes = attributes };
                Accept(account, body.Legaldocs ?? new List<LegalDoc>(), request.Origin);
                if (CoppaCountries.Contains(account.Profile.Country))
                {
                    attributes["coppaConfirmationExpDate"] = DateTimeOffset.UtcNow.AddDays(CoppaDays).ToString("o");
                    attributes["coppaEmailConfirmed"] = "false";
                    SendConfirmationCode(account);
                }
                return Token(account, SignIn);
            });
        }

        /// <summary>POST core user/login: the identity's sign-in token (or, before it has a profile, its registration token).</summary>
        public Answer Login(Request request)
        {
            Identity identity = Read<Identity>(request);
            if (identity.Principal == null || !_accounts.TryGetValue(identity.Principal, out Account account) || account.Credential != identity.Credential)
            {
                return Error(HttpStatusCode.Unauthorized, "user.credentials.invalid", "Wrong user name or PIN");
            }
            return account.Profile != null ? Token(account, SignIn) : Token(account, UpdatePassword, CreateProfile);
        }

        /// <summary>GET core user.</summary>
        public Answer User(Request request)
        {
            return With(request, SignIn, account => Data(UserOf(account)));
        }

        /// <summary>POST core user/attributes: adds or replaces the given attributes, answered with the user.</summary>
        public Answer SetAttributes(Request request)
        {
            return With(request, SignIn, account =>
            {
                foreach (KeyValuePair<string, string> pair in Read<ProfileBody>(request).Attributes?.Magiswords ?? new Dictionary<string, string>())
                {
                    account.Profile.Attributes[pair.Key] = pair.Value;
                }
                return Data(UserOf(account));
            });
        }

        /// <summary>GET core legaldocs/required: every region's documents, one acceptance option per region.</summary>
        public Answer RequiredLegalDocs(Request request)
        {
            return Data(new { acceptanceOptions = Regions.Select(region => new { requiredLegalDocs = RegionDocs(region, request.Origin) }) });
        }

        /// <summary>GET core user/unaccepted_legaldocs: the documents of the user's region (by country, else US) not yet accepted.</summary>
        public Answer UnacceptedLegalDocs(Request request)
        {
            return With(request, SignIn, account =>
            {
                string country = account.Profile.Country == "AU" ? "APAC" : account.Profile.Country;
                string region = Regions.FirstOrDefault(r => r.EndsWith("_" + country)) ?? "EN_US";
                List<LegalDoc> missing = RegionDocs(region, request.Origin)
                    .Where(doc => !account.Profile.Accepted.Any(accepted => accepted.DocName == doc.DocName && accepted.Version == doc.Version))
                    .ToList();
                return Data(new { acceptanceOptions = missing.Count == 0 ? new object[0] : new object[] { new { requiredLegalDocs = missing } } });
            });
        }

        /// <summary>GET /legal/{doc}: the document's page.</summary>
        public Answer LegalPage(Request request)
        {
            string doc = WebUtility.HtmlEncode(request.Parameters["doc"]);
            return new Answer(HttpStatusCode.OK, "<html><head><title>" + doc + "</title></head><body><h1>" + doc + "</h1></body></html>", "text/html");
        }

        #endregion

        #region Recovery and e-mail confirmation (core)

        /// <summary>POST core cn/user/check_email: whether a profile has the address.</summary>
        public Answer CheckEmail(Request request)
        {
            return Data(new { emailInUse = AccountsOf(Read<EmailBody>(request).EmailAddress).Any() });
        }

        /// <summary>POST core cn/identity/request_username: mails the user names of the address's profiles.</summary>
        public Answer SendUserNames(Request request)
        {
            string address = Read<EmailBody>(request).EmailAddress;
            List<Account> accounts = AccountsOf(address).ToList();
            if (accounts.Count == 0)
            {
                return Error(HttpStatusCode.NotFound, "identity.not.found", "No profile has " + address);
            }
            _outbox.Add(new Mail { To = address, Subject = "username", Text = string.Join(",", accounts.Select(a => a.Principal)) });
            return new Answer(HttpStatusCode.OK, null);
        }

        /// <summary>POST core cn/identity/password_reset_token: mails a one-time reset token to the address (its first profile).</summary>
        public Answer SendResetToken(Request request)
        {
            string address = Read<EmailBody>(request).EmailAddress;
            Account account = AccountsOf(address).FirstOrDefault();
            if (account == null)
            {
                return Error(HttpStatusCode.NotFound, "identity.not.found", "No profile has " + address);
            }
            string resetToken = Guid.NewGuid().ToString("N");
            _resetTokens[resetToken] = account;
            _outbox.Add(new Mail { To = address, Subject = "password_reset_token", Text = resetToken });
            return new Answer(HttpStatusCode.OK, null);
        }

        /// <summary>GET core identity/password_reset_token?resetToken=: trades the mailed token, once, for a token that sets the password.</summary>
        public Answer RedeemResetToken(Request request)
        {
            string resetToken = request.Parameters["resetToken"] ?? string.Empty;
            if (!_resetTokens.TryGetValue(resetToken, out Account account))
            {
                return Error(HttpStatusCode.BadRequest, "validation.failed", "Unknown or used reset token");
            }
            _resetTokens.Remove(resetToken);
            return Token(account, UpdatePassword);
        }

        /// <summary>POST core magiswords/emailconf/confirm: the mailed code confirms the user's contact address.</summary>
        public Answer ConfirmEmail(Request request)
        {
            return With(request, SignIn, account =>
            {
                if (account.ConfirmationCode == null || Read<ConfirmBody>(request).ConfirmationCode != account.ConfirmationCode)
                {
                    return Error(HttpStatusCode.BadRequest, "validation.failed", "Wrong confirmation code");
                }
                account.ConfirmationCode = null;
                account.Profile.Attributes["coppaEmailConfirmed"] = "true";
                return new Answer(HttpStatusCode.OK, null);
            });
        }

        /// <summary>POST core magiswords/emailconf/resend: a new code for each unconfirmed profile of the address.</summary>
        public Answer ResendConfirmationCode(Request request)
        {
            List<Account> accounts = AccountsOf(Read<EmailBody>(request).EmailAddress).Where(a => a.ConfirmationCode != null).ToList();
            if (accounts.Count == 0)
            {
                return Error(HttpStatusCode.NotFound, "identity.not.found", "No profile of the address waits for a confirmation");
            }
            accounts.ForEach(a => SendConfirmationCode(a));
            return new Answer(HttpStatusCode.OK, null);
        }

        /// <summary>POST core user/email/regenerate_confirmation_code: a new code for the user, while unconfirmed, mailed to the address sent.</summary>
        public Answer RegenerateConfirmationCode(Request request)
        {
            return With(request, SignIn, account =>
            {
                string address = Read<EmailBody>(request).EmailAddress;
                if (account.ConfirmationCode == null || string.IsNullOrEmpty(address))
                {
                    return Error(HttpStatusCode.BadRequest, "validation.failed", "Nothing to confirm, or no address");
                }
                SendConfirmationCode(account, address);
                return new Answer(HttpStatusCode.OK, null);
            });
        }

        /// <summary>GET /outbox?to=address: the mail sent to the address, oldest first, as [{"to", "subject", "text"}].</summary>
        public Answer Outbox(Request request)
        {
            return new Answer(HttpStatusCode.OK, JsonSerializer.Serialize(_outbox.Where(m => m.To == request.Parameters["to"]), Wire));
        }

        #endregion

        #region Display names (namegen)

        /// <summary>GET namegen displayname: the user's display name ("" before one is set).</summary>
        public Answer DisplayName(Request request)
        {
            return With(request, SignIn, account => Data(new { displayName = account.DisplayName ?? string.Empty }));
        }

        /// <summary>PUT namegen displayname: the chosen parts, joined, become the user's display name, unless another user has it.</summary>
        public Answer SetDisplayName(Request request)
        {
            return With(request, SignIn, account =>
            {
                string name = string.Concat(Read<DisplayNameBody>(request).UniqueDisplayName ?? new List<string>());
                if (name.Length == 0 || _accounts.Values.Any(a => a != account && a.DisplayName == name))
                {
                    return Error(HttpStatusCode.BadRequest, "validation.failed", "Display name '" + name + "' is empty or taken");
                }
                account.DisplayName = name;
                return Data(new { displayName = name });
            });
        }

        /// <summary>GET namegen displayname/all/{language}: the name parts of the locale (English for one it has not).</summary>
        public Answer AllNames(Request request)
        {
            string[][] names = NamesOf(request.Parameters["language"]);
            return Data(new { firstNames = names[0], middleNames = names[1] });
        }

        /// <summary>GET namegen displayname/unique/{language}: the first free name from the locale's parts, with a number once all are taken.</summary>
        public Answer UniqueName(Request request)
        {
            string[][] names = NamesOf(request.Parameters["language"]);
            for (int number = 0; ; number++)
            {
                foreach (string first in names[0])
                {
                    foreach (string middle in names[1])
                    {
                        List<string> parts = number == 0 ? new List<string> { first, middle } : new List<string> { first, middle, number.ToString() };
                        string name = string.Concat(parts);
                        if (_accounts.Values.All(a => a.DisplayName != name))
                        {
                            return Data(new { uniqueDisplayName = parts, displayName = name });
                        }
                    }
                }
            }
        }

        /// <summary>GET namegen displayname/namelocales.</summary>
        public Answer NameLocales(Request request)
        {
            return Data(new { locales = Locales.Select(pair => new { locale = pair.Key, description = pair.Value }) });
        }

        #endregion

        #region Preferences and state storage

        /// <summary>GET preferences: every collection of the user.</summary>
        public Answer AllPreferences(Request request)
        {
            return With(request, SignIn, account => Data(PreferencesOf(account, account.Preferences.Keys)));
        }

        /// <summary>PUT preferences: replaces all collections.</summary>
        public Answer PutAllPreferences(Request request)
        {
            return With(request, SignIn, account =>
            {
                account.Preferences.Clear();
                foreach (PreferenceCollection collection in Read<PreferencesBody>(request).Preferences ?? new List<PreferenceCollection>())
                {
                    account.Preferences[collection.Collection] = collection.Selections ?? new List<string>();
                }
                return new Answer(HttpStatusCode.OK, null);
            });
        }

        /// <summary>GET preferences/{collection}: the collection (empty when the user has none).</summary>
        public Answer Preferences(Request request)
        {
            return With(request, SignIn, account => Data(PreferencesOf(account, new[] { request.Parameters["collection"] })));
        }

        /// <summary>PUT preferences/{collection}: replaces the collection's selections.</summary>
        public Answer PutPreferences(Request request)
        {
            return With(request, SignIn, account =>
            {
                string collection = request.Parameters["collection"];
                account.Preferences[collection] = Read<PreferenceCollection>(request).Selections ?? new List<string>();
                return Data(PreferencesOf(account, new[] { collection }));
            });
        }

        /// <summary>PUT preferences/{collection}/{item}: adds the item to the collection's selections.</summary>
        public Answer PutPreferenceItem(Request request)
        {
            return With(request, SignIn, account =>
            {
                List<string> selections = SelectionsOf(account, request.Parameters["collection"]);
                if (!selections.Contains(request.Parameters["item"]))
                {
                    selections.Add(request.Parameters["item"]);
                }
                return Data(new { collection = request.Parameters["collection"], selections });
            });
        }

        /// <summary>DELETE preferences/{collection}/{item}: takes the item out of the collection's selections.</summary>
        public Answer DeletePreferenceItem(Request request)
        {
            return With(request, SignIn, account =>
            {
                List<string> selections = SelectionsOf(account, request.Parameters["collection"]);
                selections.Remove(request.Parameters["item"]);
                return Data(new { collection = request.Parameters["collection"], selections });
            });
        }

        /// <summary>GET statestorage state: the JSON the user stored; none (204) before any.</summary>
        public Answer State(Request request)
        {
            return With(request, SignIn, account => new Answer(account.State == null ? HttpStatusCode.NoContent : HttpStatusCode.OK, account.State));
        }

        /// <summary>PUT statestorage state: keeps the JSON object sent and answers with it.</summary>
        public Answer PutState(Request request)
        {
            return With(request, SignIn, account =>
            {
                using (JsonDocument state = JsonDocument.Parse(request.Body ?? string.Empty))
                {
                    if (state.RootElement.ValueKind != JsonValueKind.Object)
                    {
                        return Error(HttpStatusCode.BadRequest, "validation.failed", "The state is a JSON object");
                    }
                }
                account.State = request.Body;
                return new Answer(HttpStatusCode.OK, account.State);
            });
        }

        /// <summary>DELETE statestorage state.</summary>
        public Answer DeleteState(Request request)
        {
            return With(request, SignIn, account =>
            {
                account.State = null;
                return new Answer(HttpStatusCode.OK, null);
            });
        }

        #endregion

        #region Accounts, tokens and mail

        /// <summary>Answers for the Authorization token's account when the token has the scope; else user.not.authorized.</summary>
        private Answer With(Request request, string scope, Func<Account, Answer> answer)
        {
            string token = request.Headers["Authorization"] ?? string.Empty;
            if (!_tokens.TryGetValue(token, out Grant grant) || !grant.Scopes.Contains(scope))
            {
                return Error(HttpStatusCode.Unauthorized, "user.not.authorized", "The token does not grant " + scope);
            }
            if (scope == SignIn && grant.Account.Profile == null)
            {
                return Error(HttpStatusCode.Unauthorized, "user.not.authorized", "No profile");
            }
            return answer(grant.Account);
        }

        /// <summary>A new token of the account with the scopes, answered as the whole body.</summary>
        private Answer Token(Account account, params string[] scopes)
        {
            string token = account.Id + "|" + string.Join(",", scopes) + "|" + Guid.NewGuid().ToString("N");
            _tokens[token] = new Grant { Account = account, Scopes = scopes };
            return new Answer(HttpStatusCode.OK, token, "text/plain");
        }

        private IEnumerable<Account> AccountsOf(string address)
        {
            return _accounts.Values.Where(a => a.Profile != null && address != null && a.Profile.Attributes["contact_email"] == address);
        }

        private void SendConfirmationCode(Account account, string address = null)
        {
            account.ConfirmationCode = new Random().Next(0, 1000000).ToString("D6");
            _outbox.Add(new Mail { To = address ?? account.Profile.Attributes["contact_email"], Subject = "confirmation_code", Text = account.ConfirmationCode });
        }

        private static void Accept(Account account, List<LegalDoc> docs, string origin)
        {
            foreach (LegalDoc doc in docs)
            {
                account.Profile.Accepted.Add(new LegalDoc { DocName = doc.DocName, Version = doc.Version, LegalDocUrl = origin + "/legal/" + doc.DocName, AcceptedDate = DateTime.UtcNow });
            }
        }

        private static List<LegalDoc> RegionDocs(string region, string origin)
        {
            return new[] { "TERMS_", "PRIVACY_" }
                .Select(kind => new LegalDoc { DocName = kind + region, Version = "1", LegalDocUrl = origin + "/legal/" + kind + region })
                .ToList();
        }

        private static object UserOf(Account account)
        {
            return new
            {
                tid = account.Id,
                profileType = "CHILD",
                userProfileResponses = new
                {
                    magiswords = new
                    {
                        applicationType = "magiswords",
                        acceptedLegalDocumentResponses = account.Profile.Accepted,
                        attributes = account.Profile.Attributes,
                        profileStatus = "ACTIVE"
                    }
                }
            };
        }

        private static string[][] NamesOf(string language)
        {
            return Names.TryGetValue((language ?? string.Empty).ToUpperInvariant(), out string[][] names) ? names : Names["EN"];
        }

        private static object PreferencesOf(Account account, IEnumerable<string> collections)
        {
            return new { preferences = collections.Select(c => new { collection = c, selections = account.Preferences.TryGetValue(c, out List<string> s) ? s : new List<string>() }) };
        }

        private static List<string> SelectionsOf(Account account, string collection)
        {
            if (!account.Preferences.ContainsKey(collection))
            {
                account.Preferences[collection] = new List<string>();
            }
            return account.Preferences[collection];
        }

        #endregion

        #region Wire

        private static T Read<T>(Request request) where T : new()
        {
            return string.IsNullOrEmpty(request.Body) ? new T() : JsonSerializer.Deserialize<T>(request.Body, Wire) ?? new T();
        }

        private static Answer Data(object data)
        {
            return new Answer(HttpStatusCode.OK, JsonSerializer.Serialize(data, Wire));
        }

        private static Answer Error(HttpStatusCode status, string code, string message)
        {
            return new Answer(status, JsonSerializer.Serialize(new { errors = new[] { new { field = (string)null, error = code, message } } }, Wire));
        }

        private sealed class RegisterBody
        {
            public List<Identity> IdentityRequests { get; set; }
        }

        private sealed class Identity
        {
            public string Principal { get; set; }
            public string Credential { get; set; }
        }

        private sealed class ProfileBody
        {
            public Address Address { get; set; }
            public List<LegalDoc> Legaldocs { get; set; }
            public Attributes Attributes { get; set; }
        }

        private sealed class Address
        {
            public string Country { get; set; }
        }

        private sealed class Attributes
        {
            public Dictionary<string, string> Magiswords { get; set; }
        }

        private sealed class EmailBody
        {
            public string EmailAddress { get; set; }
        }

        private sealed class ConfirmBody
        {
            public string ConfirmationCode { get; set; }
        }

        private sealed class DisplayNameBody
        {
            public List<string> UniqueDisplayName { get; set; }
        }

        private sealed class PreferencesBody
        {
            public List<PreferenceCollection> Preferences { get; set; }
        }

        private sealed class PreferenceCollection
        {
            public string Collection { get; set; }
            public List<string> Selections { get; set; }
        }

        #endregion

        #region State

        private sealed class Account
        {
            public string Id { get; set; }
            public string Principal { get; set; }
            public string Credential { get; set; }
            public Profile Profile { get; set; }
            public string ConfirmationCode { get; set; }
            public string DisplayName { get; set; }
            public Dictionary<string, List<string>> Preferences { get; } = new Dictionary<string, List<string>>();
            public string State { get; set; }
        }

        private sealed class Profile
        {
            public string Country { get; set; }
            public Dictionary<string, string> Attributes { get; set; }
            public List<LegalDoc> Accepted { get; } = new List<LegalDoc>();
        }

        private sealed class Grant
        {
            public Account Account { get; set; }
            public string[] Scopes { get; set; }
        }

        /// <summary>A legal document as the service lists it, and as a profile accepted it (with the date).</summary>
        private sealed class LegalDoc
        {
            public string DocName { get; set; }
            public string Version { get; set; }
            public string LegalDocUrl { get; set; }
            public DateTime? AcceptedDate { get; set; }
        }

        private sealed class Mail
        {
            public string To { get; set; }
            public string Subject { get; set; }
            public string Text { get; set; }
        }

        #endregion
    }
}
