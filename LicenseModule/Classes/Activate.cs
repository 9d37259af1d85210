/*
 * Activates a product license from a signed-token activation code and keeps the result in an
 * encrypted JSON file next to the assembly. The activate button event runs ValidateUser, which
 * reads the code's claims into the static Common fields and checks its ProductId claim. It then
 * gets a cached bearer token from the license server and posts the code. On success it shows a
 * dialog, closes the activation window and calls WriteInJsonFile. Later calls such as
 * ActivateUser, DomainTypeUpdate and CheckQouta need the order values in Common, which come from
 * ValidateUser or from ReadJsonFile, and all of them use BearerToken for the Authorization header.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IdentityModel.Tokens.Jwt;
using System.Reflection;
using Microsoft.IdentityModel.Tokens;
using System.Security.Claims;
using Newtonsoft.Json;
using LicenseModule.View;
using System.Threading.Tasks;
using System.Net;
using System.Linq;

namespace LicenseModule.Classes
{
    /// <summary>
    /// Purpose - Perform operations related to Activation. Validating activation code and authenticating the License module 
    /// Validate the Activation code and open the dialog forms in the element/product to get the activation code
    /// This class should be created in the host element module(product specific).
    /// </summary>
    public class Activate
    {
        /// <summary>
        /// Replaced by the deserialized file contents each time WriteInJsonFile or ReadJsonFile
        /// runs, so the empty instance made in the constructor only lasts until then.
        /// </summary>
        public CustomerDetails Configurationsobj;
        /// <summary>
        /// Customer.Json in the folder of the executing assembly; it is read through
        /// Helper.DecryptFileContents and, after being written, encrypted in place again.
        /// </summary>
        private static readonly string JsonPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\Customer.Json";
        /// <summary>
        /// Sent as the "axp" value in AuthenticateApp to obtain a bearer token.
        /// </summary>
        private static readonly string AppToken = "<APP_TOKEN>"; // Developer will tell unique token for each project
        /// <summary>
        /// Read once from appSettings; every request URL in this class starts with this value.
        /// </summary>
        private static readonly string LicenseServer = System.Configuration.ConfigurationManager.AppSettings["LicenseServer"]; // licence server address, a setting of the host program
        /// <summary>
        /// Token cache shared by all instances; an empty string means no token has been fetched
        /// yet.
        /// </summary>
        private static string _bearerToken = string.Empty;

        public Activate()
        {
            Configurationsobj = new CustomerDetails();
            // Called from every constructor, but the Common.Isregister guard means the static
            // events get handlers only once per process.
            RegisterEvents();
        }
        /// <summary>
        /// Registering the events
        /// </summary>
        public void RegisterEvents()
        {
            try
            {
                // Because the events are static and the flag is set after the first pass, the
                // handlers stay bound to the first Activate instance created.
                if (!Common.Isregister)
                {
                    // Removing before adding keeps a handler from being attached twice if the flag
                    // has been reset.
                    ActivationWindow.EActivateBtnClick -= ValidateUser;
                    ActivationWindow.EActivateBtnClick += ValidateUser;
                    Message.EContinueBtnClick -= ContinueActivation;
                    Message.EContinueBtnClick += ContinueActivation;
                    Common.Isregister = true;
                }
            }
            catch (Exception)
            {
                
            }
        }  
        /// <summary>
        /// When customer clicked CONTINUE button in Exceeded activation limit he would be redirecting to activation screen again
        /// </summary>
        private void ContinueActivation()
        {
            try
            {
                // CheckQouta returns this flag after its quota dialog closes, so a click on
                // CONTINUE in that dialog makes it return true.
                Common.IsContinue = true;
            }
            catch (Exception)
            {
                
            }
        }
        /// <summary>
        /// To genrate a JWT Token for API authentication
        /// </summary>
        public static string BearerToken
        {
            get
            {
                // A new token is fetched when none is cached or the cached one is within five
                // minutes of expiry; AuthenticateApp runs to completion before the cache is
                // returned.
                if (string.IsNullOrEmpty(_bearerToken) || IsTokenExpiring()) AuthenticateApp();
                return _bearerToken;
            }
        }

        /// <summary>
        /// If token expires in 5 mins need to create a new token, until then will use the existing token
        /// </summary>
        private static bool IsTokenExpiring()
        {
            try
            {
                var tokenHandler = new JwtSecurityTokenHandler();
                var jwtSecurityToken = tokenHandler.ReadToken(_bearerToken) as JwtSecurityToken;
                // Example: ValidTo 12:03 UTC and now 12:00 UTC gives 3 minutes, which is under 5,
                // so a new token is requested; if the token cannot be read, the exception is
                // caught and false is returned.
                if ((jwtSecurityToken.ValidTo - DateTime.UtcNow).TotalMinutes < 5) return true;
            }
            catch (Exception)
            {

            }
            return false;
        }

        /// <summary>
        /// Validate the activation code
        /// </summary>
        /// <param name="ActivationCode">Activation code that customer entered</param>
        private void ValidateUser(string ActivationCode)
        {
            try
            {
                // Clears any earlier message before the new attempt.
                Common.m_ObjActivationWindow.Validatelabel.Text = "";
                if (!string.IsNullOrEmpty(ActivationCode))
                {
                    // Only space characters are trimmed from both ends; tabs and line breaks stay.
                    ActivationCode = ActivationCode.Trim(' ');
                    IEnumerable<Claim> claims = GetClaimsFromJWTToken(ActivationCode);
                    // Claims are null when the text is not a readable token; the status becomes
                    // InActive and the method returns before any network call.
                    if (claims != null)
                    {
                        // First throws if a claim is missing and long.Parse throws on non-numeric
                        // text; both fall to the last catch, which shows "Invalid activation
                        // code".
                        Common.OrderNumber = claims.First(claim => claim.Type == "Order").Value;
                        Common.OrderId = long.Parse(claims.First(claim => claim.Type == "OrderId").Value);
                        Common.certserialnumber = long.Parse(claims.First(claim => claim.Type == "AccessCode").Value);
                        Common.ActivationCode = ActivationCode;
                        Common.OrderDetailId = long.Parse(claims.First(claim => claim.Type == "OrderDetailId").Value);
                        Common.ProductId = claims.First(claim => claim.Type == "ProductId").Value;
                    }
                    else
                    {
                        Common.m_ObjActivationWindow.Validatelabel.Text = "Such product is not present";
                        Common.m_ObjActivationWindow.Validatelabel.ForeColor = System.Drawing.Color.Red;
                        Common.Status = "InActive";
                        Common.m_ObjActivationWindow.lblactivationstatus.Text = Common.Status;
                        return;
                    }
                    // ActivationcodeValidation parses Common.ActivationCode again, so it must run
                    // after that field was set above.
                    bool validateactivation=ActivationcodeValidation();
                    if (validateactivation)
                    {
                        // The token is stored in Common so that WriteInJsonFile persists it.
                        Common.Token = BearerToken;
                        if (Common.Token != string.Empty)
                        {
                            // Nothing is appended after "ordernumber="; the activation code goes
                            // in the JSON body as AccessCode.
                            string url = LicenseServer + "/cgi-bin/logic_license_check?ordernumber=";
                            string responseInString;
                            using (var client = new WebClient())
                            {
                                var accesscode = JsonConvert.SerializeObject(new
                                {
                                    AccessCode = Common.ActivationCode
                                });
                                client.Headers[HttpRequestHeader.Authorization] = "Bearer " + BearerToken;
                                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                                // UploadString throws a WebException on a non-success HTTP status,
                                // which the first catch turns into the server's error text on the
                                // label.
                                responseInString = client.UploadString(url, "POST", accesscode);
                                // Any returned body, even an empty one, is treated as success.
                                if (responseInString != null)
                                {
                                    Common.Status = "Active";
                                    Common.m_ObjActivationWindow.lblactivationstatus.Text = Common.Status;       
                                    Message objdialog = new Message();
                                    objdialog.lblMessage.Text = "Activation Success";
                                    objdialog.button1.Visible = false;
                                    objdialog.button2.Text = "Start Nesting";
                                    // ShowDialog blocks until the dialog closes; only then is the
                                    // window closed and the file written, so the stored status is
                                    // "Active".
                                    objdialog.ShowDialog();
                                    Common.m_ObjActivationWindow.Close();
                                    WriteInJsonFile();
                                }
                            }
                        }
                    }
                }
                else
                {
                    Common.m_ObjActivationWindow.Validatelabel.Text = "Should not be empty";
                    Common.m_ObjActivationWindow.Validatelabel.ForeColor = System.Drawing.Color.Red;
                }
            }
            catch (WebException ex)
            {
                // Response is null when no HTTP reply arrived, such as a connection failure, and
                // then the label stays empty.
                if (ex.Response != null)
                {
                    using (var errorResponse = (HttpWebResponse)ex.Response)
                    {
                        using (StreamReader reader = new StreamReader(errorResponse.GetResponseStream()))
                        {
                            string error = reader.ReadToEnd();
                            if (!string.IsNullOrEmpty(error))
                            {
                                // The raw response body from the server is shown to the user as
                                // the error.
                                Common.m_ObjActivationWindow.Validatelabel.Text = error;
                                Common.m_ObjActivationWindow.Validatelabel.ForeColor = System.Drawing.Color.Red;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Catches everything else, including missing or non-numeric claims.
                Common.m_ObjActivationWindow.Validatelabel.Text = "Invalid activation code";
                Common.m_ObjActivationWindow.Validatelabel.ForeColor = System.Drawing.Color.Red;
            }
        }

        /// <summary>
        /// To check whether activation code is concerned to that product
        /// </summary>
        public bool ActivationcodeValidation()
        {
            try
            {
                var tokenHandler = new JwtSecurityTokenHandler();
                // ReadToken throws on malformed text, which is caught below as false; "as" gives
                // null when the token is not a JwtSecurityToken.
                var jwtSecurityToken = tokenHandler.ReadToken(Common.ActivationCode) as JwtSecurityToken;

                if (jwtSecurityToken == null)
                {
                    return false;
                }

                // A missing ProductId claim passes null to long.Parse, which throws and makes the
                // method return false without setting the label.
                long HubspotProductId = long.Parse(jwtSecurityToken.Claims.FirstOrDefault(claim => claim.Type == "ProductId")?.Value); //hubspot_productid
                // Only this one ProductId value is accepted; any other value puts a message on the
                // label and rejects the code.
                if (HubspotProductId != 173)
                {
                    Common.m_ObjActivationWindow.Validatelabel.Text = "Invalid activation code";
                    Common.m_ObjActivationWindow.Validatelabel.ForeColor = System.Drawing.Color.Red;
                    return false;
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// It will create in the assembly folder. This file will contain information customer entered,which will be used to provide access
        /// </summary>
        public void WriteInJsonFile()
        {
            try
            {
                string json = null;
                // The stored file is read first so that CustomerDetails fields not assigned below
                // keep their saved values.
                json = Helper.DecryptFileContents(JsonPath);
                Configurationsobj = JsonConvert.DeserializeObject<CustomerDetails>(json);
                string res = JsonConvert.SerializeObject(Configurationsobj);
                // All activation values are copied from Common, with numeric fields stored as
                // strings.
                Configurationsobj.UserActivationCode = Common.ActivationCode;
                Configurationsobj.UserCertserialnumber = Common.certserialnumber.ToString();
                Configurationsobj.UserOrderId = Common.OrderId.ToString();
                Configurationsobj.UserOrderNumber = Common.OrderNumber;
                Configurationsobj.ProductID = Common.ProductId;
                Configurationsobj.Token = Common.Token;
                Configurationsobj.OrderDetailId = Common.OrderDetailId.ToString();       
                Configurationsobj.Status = Common.Status;      
                res = JsonConvert.SerializeObject(Configurationsobj);
                // The JSON is written in plain text and then encrypted in place; if decrypting or
                // parsing fails above, the exception is swallowed and nothing is written.
                File.WriteAllText(JsonPath, res);
                Helper.EncryptFileContents(JsonPath);
            }
            catch (Exception)
            {
                
            }
        }
        /// <summary>
        /// Reads customer information from JSON file
        /// </summary>
        public string ReadJsonFile()
        {
            try
            {
                string json = null;
                json = Helper.DecryptFileContents(JsonPath);             
                // A null result, such as from empty JSON, leaves every Common field unchanged.
                Configurationsobj = JsonConvert.DeserializeObject<CustomerDetails>(json);
                if (Configurationsobj != null)
                {
                    Common.ActivationCode = Configurationsobj.UserActivationCode;
                    // Empty strings skip parsing so the numeric fields in Common keep their
                    // current values; only OrderDetailId is also checked for null.
                    if (Configurationsobj.UserCertserialnumber != "") Common.certserialnumber = long.Parse(Configurationsobj.UserCertserialnumber);
                    if (Configurationsobj.UserOrderId != "") Common.OrderId = long.Parse(Configurationsobj.UserOrderId);
                    Common.OrderNumber = Configurationsobj.UserOrderNumber;
                    Common.ProductId = Configurationsobj.ProductID;
                    Common.Token = Configurationsobj.Token;
                    Common.Status = Configurationsobj.Status;
                    if (Configurationsobj.OrderDetailId != null && Configurationsobj.OrderDetailId !="") Common.OrderDetailId = long.Parse(Configurationsobj.OrderDetailId);
                }
            }
            catch (Exception)
            {
                
            }         
            // Returns whatever Common.ActivationCode holds, so on a read failure it is the earlier
            // value or the empty default.
            return Common.ActivationCode;
        }
        /// <summary>
        /// To decode the information that we received in claims
        /// </summary>
        private IEnumerable<Claim> GetClaimsFromJWTToken(string webJWTToken)
        {
            IEnumerable<Claim> claims = null;
            try
            {
                var tokenHandler = new JwtSecurityTokenHandler();
                // ReadToken only parses the token; the signature is not checked and claims are
                // taken as they are.
                var jwtSecurityToken = tokenHandler.ReadToken(webJWTToken) as JwtSecurityToken;
                // If the cast gives null, the NullReferenceException is caught and null is
                // returned, which ValidateUser treats as an unknown product.
                claims = jwtSecurityToken.Claims;
            }
            catch (Exception)
            {
                
            }

            return claims;
        }

        /// <summary>
        /// API will identify whether the product is Demo or Released product based on valid token
        /// </summary>
        public void DomainTypeUpdate()
        {
            try
            {
                // OrderId and OrderDetailId must already be in Common from ValidateUser or
                // ReadJsonFile; otherwise both are sent as 0.
                string url = LicenseServer + "/cgi-bin/validate_orderable_and_domain_type?order_id=" + Common.OrderId + "&order_detail_id=" + Common.OrderDetailId;
                // Json.NET writes each Tuple as an object with Item1, Item2 and Item3 properties,
                // so the body is a one-element array of that shape.
                List<Tuple<string, string, string>> datasets = new[] { new Tuple<string, string, string>("value", "pdfeditor", "non niche") }.ToList();
                using (var client = new WebClient())
                {
                    string json = JsonConvert.SerializeObject(datasets);
                    // Errors in this request are swallowed, so CheckQouta carries on with its own
                    // request.
                    client.Headers[HttpRequestHeader.Authorization] = "Bearer " + BearerToken;
                    client.Headers[HttpRequestHeader.ContentType] = "application/json";
                    string result = client.UploadString(url, "POST", json);
                }
            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// It will identify whether the product is new/Same machine matching and whether ACL is exceeded or not
        /// </summary>
        public LicenseValidity ActivateUser(string User)
        {
            LicenseValidity licenseValidity = null;
            try
            {
                // Loads stored activation values when nothing is in memory, as after a fresh start
                // of the host program.
                if (string.IsNullOrEmpty(Common.ActivationCode))
                {
                    ReadJsonFile();
                }
                // The user name is lowercased before it is sent as task.name.
                User=User.ToLower();
                string url = LicenseServer + "/cgi-bin/forward_to_direct";
                // The request runs on a Task, but Wait blocks the caller, so the call is
                // synchronous; failures come back from Wait as an AggregateException, are caught,
                // and null is returned.
                Task task = new Task(() =>
                {
                    using (var client = new WebClient())
                    {
                        var json = JsonConvert.SerializeObject(new
                        {
                            activationCode = Common.ActivationCode,
                            productSKU = Common.ProductId,
                            task = new
                            {
                                name = User
                            }
                        });            
                        client.Headers[HttpRequestHeader.Authorization] = "Bearer " + Activate.BearerToken; 
                        client.Headers[HttpRequestHeader.ContentType] = "application/json";
                        string result = client.UploadString(url, "POST", json);
                        // Assigned inside the task through the closure and read after Wait
                        // returns.
                        licenseValidity = JsonConvert.DeserializeObject<LicenseValidity>(result);
                    }
                
                });
                task.Start();
                task.Wait();            
            }
            catch (Exception)
            {
           
            }

            return licenseValidity;

        }

        /// <summary>
        /// Posts the app token without an Authorization header, since this request is what yields
        /// the token, and stores the bearer_token value from the reply in the static cache.
        /// </summary>
        internal static string AuthenticateApp()
        {
            try
            {
                string authApi = LicenseServer + "/cgi-bin/returns_bearer_token";
                Task task = new Task(() =>
                    {
                        using (var client = new WebClient())
                        {
                            var json = JsonConvert.SerializeObject(new
                            {
                                axp = Activate.AppToken //AppToken
                            });
                            client.Headers[HttpRequestHeader.ContentType] = "application/json";
                            string result = client.UploadString(authApi, "POST", json);
                            var res = JsonConvert.DeserializeObject<dynamic>(result);
                            _bearerToken = res.bearer_token;
                        }
                    
                    });
                task.Start();
                // Wait wraps any failure inside the task in an AggregateException, so the real
                // error is its InnerException.
                task.Wait();               
            }
            catch (Exception ex)
            {
                // The activation window must be set in Common, since the error text is written to
                // its label.
                Common.m_ObjActivationWindow.Validatelabel.Text = ex.InnerException.Message;
                Common.m_ObjActivationWindow.Validatelabel.ForeColor = System.Drawing.Color.Red;
            }
            // Returns the cached token; after a failure this is whatever was cached before.
            return _bearerToken;
        }
        /// <summary>
        /// To update the activation status in UI
        /// </summary>
        /// <param name="Status">Value of the status will be either active or inactive</param>
        public void ChangeActivationStatus(string Status)
        {
            try
            {
                // WriteInJsonFile persists every Common field again, not only the status.
                Common.Status = Status;
                WriteInJsonFile();
            }
            catch (Exception)
            {
                
            }
        }
        /// <summary>
        /// It will check the qouta from the API and available for user and consumed quota
        /// </summary>
        public bool CheckQouta()
        {
            try
            {
                // Reset so that the return value is true only if CONTINUE is clicked while the
                // quota dialog below is open.
                Common.IsContinue = false;
                DomainTypeUpdate();    
                // Example: OrderId 1200 and OrderDetailId 7 give "1200/7", so the URL ends with
                // "ordernumber=1200/7&module=".
                string product_id = Common.OrderId + "/" + Common.OrderDetailId;
                // DomainTypeUpdate has already been sent for the same order before this counter
                // request.
                string aclapipath = LicenseServer + "/cgi-bin/productcounter?counter=activate&ordernumber=";
                var url = aclapipath + product_id + "&module=";
                LicenseValidity license = null;
                using (WebClient wc = new WebClient())
                {
                    wc.Headers[HttpRequestHeader.Authorization] = "Bearer " + BearerToken;
                    wc.Headers[HttpRequestHeader.ContentType] = "application/json";
                    // A GET request that sends the bearer token and a JSON content type header.
                    var json = wc.DownloadString(url);
                    license = JsonConvert.DeserializeObject<LicenseValidity>(json);
                }
                Message f1 = new Message();
                // Shows the quota, remaining and consumed counts from the server reply.
                f1.lblMessage.Text = "Quota :" + license.Quota + "\n" + "Remaining :" + license.Remaining + "\n" + "Consumed :" + license.Consumed;
                f1.ShowDialog();
            }
            catch (Exception)
            {
                
            }
            // Returns false when any step before the dialog fails, because the flag was reset at
            // the start.
            return Common.IsContinue;
        }
    }

    /// <summary>
    /// Static fields that carry activation state between the methods and instances of Activate for
    /// the life of the process.
    /// </summary>
    public static class Common
    {
        internal static string RequestURL = "";
        internal static string ProductName = "";
        internal static string ProductVersion = "";
        internal static string BuyLink = "";
        internal static string ActivationCode = "";
        internal static string OrderNumber = "";
        internal static string Status = "";
        internal static long certserialnumber = 0;
        internal static long OrderId = 0;
        internal static string ProductId = "";
        internal static string ProductExeName = "";
        internal static string IsNewActivate = "False";
        /// <summary>
        /// Must be assigned before ValidateUser or AuthenticateApp runs, because they write
        /// messages to this window's labels.
        /// </summary>
        internal static ActivationWindow m_ObjActivationWindow = null;
        /// <summary>
        /// Starts as null, unlike the other string fields, and holds the bearer token that is saved
        /// to the file.
        /// </summary>
        internal static string Token = null;
        internal static long OrderDetailId = 0;
        internal static bool IsContinue = false;
        /// <summary>
        /// Set by RegisterEvents after the static event handlers are first attached.
        /// </summary>
        internal static bool Isregister = false;
    }
}
