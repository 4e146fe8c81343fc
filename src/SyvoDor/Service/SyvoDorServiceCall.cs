using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.Serialization.Json;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace SyvoDor.Service
{
    /// <summary>
    /// The client of the SyvoDor conversion service. Sign-in answers with the ASP.NET Core identity
    /// cookie, whose value is the token; a conversion request carries that cookie, uploads the
    /// files with the conversion parameters and the delivery method as a multipart form, and is
    /// answered with a JSON array of the result URLs, each ending in
    /// "&lt;mapping key&gt;.&lt;result extension&gt;" (none for e-mail delivery).
    /// </summary>
    public static class SyvoDorServiceCall
    {
        private const string TokenCookie = ".AspNetCore.Identity.Application";
        private static readonly string SettingsFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\SyvoDor";

        /// <summary>
        /// Configuration/Service@BaseURL of folder\SystemSettings.xml, as the Installer writes it.
        /// </summary>
        public static string GetServiceBaseURL(string folder = null)
        {
            var settings = XDocument.Load((folder ?? SettingsFolder) + "\\SystemSettings.xml");
            return (string)settings.Root.Element("Service").Attribute("BaseURL");
        }

        public static async Task<string> GetTokenAsync(string email, string password)
        {
            using (var client = CreateClient())
            {
                var form = new FormUrlEncodedContent(new Dictionary<string, string> { { "Email", email }, { "Password", password } });
                var response = await client.PostAsync("api/account/login", form).ConfigureAwait(false);
                response.EnsureSuccessStatusCode();
                IEnumerable<string> cookies;
                string cookie = response.Headers.TryGetValues("Set-Cookie", out cookies) ? cookies.FirstOrDefault(x => x.StartsWith(TokenCookie + "=")) : null;
                if (cookie == null)
                {
                    throw new HttpRequestException("The service signed in without giving a token.");
                }
                return cookie.Substring(TokenCookie.Length + 1).Split(';')[0];
            }
        }

        /// <summary>
        /// Sends the DTO's files for conversion over the given client, whose BaseAddress is the
        /// service. The token goes as the identity cookie unless the client carries a cookie
        /// already.
        /// </summary>
        public static async Task<List<string>> SyvoDorConvertAsync(SyvoDorDTO syvoDorDTO, HttpClient client, string token)
        {
            using (var content = new MultipartFormDataContent())
            {
                foreach (var parameter in syvoDorDTO.ConversionParameters)
                {
                    content.Add(new StringContent(parameter.Value ?? string.Empty), parameter.Key);
                }
                content.Add(new StringContent(syvoDorDTO.DeliveryMethod), "deliverymethod");
                foreach (var fileName in syvoDorDTO.FileNames)
                {
                    var file = new ByteArrayContent(File.ReadAllBytes(fileName));
                    file.Headers.ContentType = new MediaTypeHeaderValue(syvoDorDTO.FileMimeType);
                    // Named by its mapping key, which the service names the result after.
                    content.Add(file, "files", Path.GetFileNameWithoutExtension(fileName).ToLower() + Path.GetExtension(fileName));
                }

                var request = new HttpRequestMessage(HttpMethod.Post, "api/conversion") { Content = content };
                if (!client.DefaultRequestHeaders.Contains("Cookie"))
                {
                    request.Headers.Add("Cookie", TokenCookie + "=" + token);
                }
                var response = await client.SendAsync(request).ConfigureAwait(false);
                response.EnsureSuccessStatusCode();
                using (var body = await response.Content.ReadAsStreamAsync().ConfigureAwait(false))
                {
                    return (List<string>)new DataContractJsonSerializer(typeof(List<string>)).ReadObject(body);
                }
            }
        }

        /// <summary>
        /// Signs in with the DTO's user name and password and sends its files for conversion.
        /// </summary>
        public static List<string> SyvoDorConvert(SyvoDorDTO syvoDorDTO)
        {
            using (var client = CreateClient())
            {
                string token = GetTokenAsync(syvoDorDTO.UserName, syvoDorDTO.Password).GetAwaiter().GetResult();
                return SyvoDorConvertAsync(syvoDorDTO, client, token).GetAwaiter().GetResult();
            }
        }

        /// <summary>
        /// A client of the service named in the settings. It keeps no cookies of its own, and
        /// waits an hour, as long conversions take.
        /// </summary>
        private static HttpClient CreateClient()
        {
            return new HttpClient(new HttpClientHandler { UseCookies = false })
            {
                BaseAddress = new Uri(GetServiceBaseURL() + "/"),
                Timeout = TimeSpan.FromHours(1)
            };
        }
    }
}
