// Stand-in for the SyvoDor conversion service, the maker's server, which cannot be had here.
// A plain HttpListener bound to 127.0.0.1 only, answering the requests SyvoDorServiceCall makes:
//   POST api/account/login   form Email, Password; a token, as the .AspNetCore.Identity.Application
//                            cookie, for any non-empty pair, 401 otherwise.
//   POST api/conversion      multipart form of the conversion parameters, "deliverymethod" and the
//                            "files"; refused (401) without a token this service gave out. For each
//                            file one result, named <file name without extension>.<target extension>,
//                            holding the parameters received (key=value a line) and then the file.
//                            Download delivery answers the results' URLs as a JSON array; e-mail
//                            delivery puts the results in <outbox>/<address>/ and answers [].
//   GET  results/<job>/<name> the result.
// It converts nothing: the results only show what the service was sent.
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace SyvoDor.ConversionService
{
    public class ConversionService : IDisposable
    {
        private const string TokenCookie = ".AspNetCore.Identity.Application";

        private readonly HttpListener listener = new HttpListener();
        private readonly ConcurrentDictionary<string, bool> tokens = new ConcurrentDictionary<string, bool>();
        private readonly ConcurrentDictionary<string, byte[]> results = new ConcurrentDictionary<string, byte[]>();
        private readonly string outbox;

        private ConversionService(int port, string outbox)
        {
            BaseUrl = $"http://127.0.0.1:{port}/";
            this.outbox = outbox;
            listener.Prefixes.Add(BaseUrl);
        }

        public string BaseUrl { get; }

        /// <summary>
        /// Listens on 127.0.0.1 at the port of url; e-mailed results go below outbox.
        /// </summary>
        public static ConversionService Start(string url, string outbox)
        {
            var service = new ConversionService(new Uri(url).Port, outbox);
            service.listener.Start();
            Task.Run(service.Listen);
            return service;
        }

        public void Dispose()
        {
            listener.Close();
        }

        private async Task Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception) when (!listener.IsListening)
                {
                    return;
                }
                var _ = Task.Run(() => Answer(context));
            }
        }

        private async Task Answer(HttpListenerContext context)
        {
            var response = context.Response;
            try
            {
                string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath);
                if (context.Request.HttpMethod == "POST" && path == "/api/account/login")
                {
                    await SignIn(context);
                }
                else if (context.Request.HttpMethod == "POST" && path == "/api/conversion")
                {
                    await Convert(context);
                }
                else if (context.Request.HttpMethod == "GET" && results.TryGetValue(path, out byte[] result))
                {
                    await response.OutputStream.WriteAsync(result, 0, result.Length);
                }
                else
                {
                    response.StatusCode = 404;
                }
            }
            catch (Exception e)
            {
                response.StatusCode = 500;
                Console.Error.WriteLine(e);
            }
            response.Close();
        }

        private async Task SignIn(HttpListenerContext context)
        {
            var form = await Body(context.Request).ReadAsFormDataAsync();
            if (string.IsNullOrEmpty(form["Email"]) || string.IsNullOrEmpty(form["Password"]))
            {
                context.Response.StatusCode = 401;
                return;
            }
            string token = Guid.NewGuid().ToString("N");
            tokens[token] = true;
            context.Response.AppendHeader("Set-Cookie", TokenCookie + "=" + token + "; path=/; httponly");
        }

        private async Task Convert(HttpListenerContext context)
        {
            string cookie = (context.Request.Headers["Cookie"] ?? string.Empty).Split(';').Select(x => x.Trim())
                .FirstOrDefault(x => x.StartsWith(TokenCookie + "="));
            if (cookie == null || !tokens.ContainsKey(cookie.Substring(TokenCookie.Length + 1)))
            {
                context.Response.StatusCode = 401;
                return;
            }

            var parameters = new List<KeyValuePair<string, string>>();
            var files = new List<KeyValuePair<string, byte[]>>();
            foreach (var part in (await Body(context.Request).ReadAsMultipartAsync()).Contents)
            {
                string name = part.Headers.ContentDisposition.Name.Trim('"');
                if (part.Headers.ContentDisposition.FileName != null)
                {
                    files.Add(new KeyValuePair<string, byte[]>(part.Headers.ContentDisposition.FileName.Trim('"'), await part.ReadAsByteArrayAsync()));
                }
                else
                {
                    parameters.Add(new KeyValuePair<string, string>(name, await part.ReadAsStringAsync()));
                }
            }

            string deliveryMethod = parameters.FirstOrDefault(x => x.Key == "deliverymethod").Value;
            parameters.RemoveAll(x => x.Key == "deliverymethod");
            byte[] header = Encoding.UTF8.GetBytes(string.Concat(parameters.Select(x => x.Key + "=" + x.Value + "\n")));
            string extension = TargetExtension(parameters.ToDictionary(x => x.Key, x => x.Value));
            string job = Guid.NewGuid().ToString("N");

            var urls = new List<string>();
            foreach (var file in files)
            {
                string resultName = Path.GetFileNameWithoutExtension(file.Key) + "." + extension;
                byte[] result = header.Concat(file.Value).ToArray();
                if (deliveryMethod == "email")
                {
                    string folder = Path.Combine(outbox, parameters.First(x => x.Key == "email").Value);
                    Directory.CreateDirectory(folder);
                    File.WriteAllBytes(Path.Combine(folder, resultName), result);
                }
                else
                {
                    results["/results/" + job + "/" + resultName] = result;
                    urls.Add(BaseUrl + "results/" + job + "/" + resultName);
                }
            }

            byte[] answer = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(urls));
            context.Response.ContentType = "application/json";
            await context.Response.OutputStream.WriteAsync(answer, 0, answer.Length);
        }

        private static string TargetExtension(Dictionary<string, string> parameters)
        {
            switch (parameters["jobtype"])
            {
                case "Mp3":
                    return "mp3";
                case "Braille":
                    return "brl";
                case "Ebook":
                    return parameters["format"];
                case "Accessibility":
                    return AccessibilityExtension(parameters["targetdocumentformat"]);
                case "Daisy":
                    return "zip";
                default:
                    throw new ArgumentException("Unknown job type " + parameters["jobtype"]);
            }
        }

        private static string AccessibilityExtension(string targetDocumentFormat)
        {
            switch (targetDocumentFormat)
            {
                case "OFF_MSWord":
                    return "doc";
                case "OFF_PDFA":
                case "OFF_PDF":
                case "OFF_PDFv2":
                    return "pdf";
                case "OFF_Text":
                    return "txt";
                case "OFF_HTML":
                    return "htm";
                case "OFF_MSExcel":
                    return "xls";
                default:
                    // OFF_DOCX, OFF_RTF, OFF_XML, OFF_CSV, OFF_XLSX
                    return targetDocumentFormat.Substring("OFF_".Length).ToLowerInvariant();
            }
        }

        private static HttpContent Body(HttpListenerRequest request)
        {
            var content = new StreamContent(request.InputStream);
            content.Headers.ContentType = MediaTypeHeaderValue.Parse(request.ContentType);
            return content;
        }
    }
}
