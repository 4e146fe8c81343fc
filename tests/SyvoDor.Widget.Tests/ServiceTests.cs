/*
 * Drives the widget's service calls against a local ConversionService on a loopback port. The
 * ServiceStandIn fixture starts that service and points SystemSettings.xml at it. Each test first
 * installs or stores settings, then builds a DTO the way the widget does, through
 * Helper.GetSyvoDorDTO and SyvoDorDTOBuilder. It then converts through one of two paths: the async
 * one, which takes a token and a prepared client, or the sync one, which signs in with the DTO's
 * user and password. The local service returns each file as its parameters followed by its
 * content, so the tests check result names and bodies.
 */
using SyvoDor.Common;
using SyvoDor.Service;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Xml.Linq;
using Xunit;

namespace SyvoDor.Widget.Tests
{
    /// <summary>
    /// Starts the conversion service's stand-in on a free loopback port, and points
    /// SystemSettings.xml at it.
    /// </summary>
    public sealed class ServiceStandIn : IDisposable
    {
        /// <summary>
        /// xUnit builds this fixture once for ServiceTests and disposes it after the last test of
        /// that class.
        /// </summary>
        public ServiceStandIn()
        {
            // Binding port 0 makes the system choose a free loopback port; the probe is stopped so
            // the service can bind that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            Outbox = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Service = ConversionService.ConversionService.Start($"http://127.0.0.1:{port}/", Outbox);

            Directory.CreateDirectory(SettingsFolder);
            // BaseURL is written without a trailing slash; MainWindowClient adds the slash itself
            // before using it as a base address.
            new XDocument(new XElement("Configuration", new XElement("Service", new XAttribute("BaseURL", $"http://127.0.0.1:{port}"))))
                .Save(Path.Combine(SettingsFolder, "SystemSettings.xml"));
        }

        /// <summary>
        /// SyvoDorServiceCall.GetServiceBaseURL is given this folder, and it is the folder
        /// SettingsTests reads SystemSettings.xml from.
        /// </summary>
        public static string SettingsFolder { get; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "SyvoDor");

        public ConversionService.ConversionService Service { get; }

        public string Outbox { get; }

        public void Dispose()
        {
            Service.Dispose();
        }
    }

    public class ServiceTests : IClassFixture<ServiceStandIn>
    {
        private readonly ServiceStandIn standIn;

        public ServiceTests(ServiceStandIn standIn)
        {
            this.standIn = standIn;
        }

        /// <summary>
        /// Builds the DTO from the settings stored at that moment, so the settings must be
        /// installed or stored before this is called.
        /// </summary>
        private static SyvoDorDTO Process(params string[] files)
        {
            return SyvoDorDTOBuilder.ProcessSyvoDorDTOForStoredSettings(Common.Helper.GetSyvoDorDTO(files));
        }

        /// <summary>
        /// The client MainWindow.ConvertAndDownload sends with: the token as its cookie.
        /// </summary>
        private static HttpClient MainWindowClient(string token)
        {
            // With UseCookies off, the handler has no cookie container, and the Cookie header
            // added by hand is sent as written.
            var client = new HttpClient(new HttpClientHandler { UseCookies = false }) { BaseAddress = new Uri(SyvoDorServiceCall.GetServiceBaseURL(ServiceStandIn.SettingsFolder) + "/") };
            // The cookie name must match the one the service checks, or the conversion is refused
            // with 401.
            client.DefaultRequestHeaders.Add("Cookie", ".AspNetCore.Identity.Application=" + token);
            return client;
        }

        [Fact]
        public async Task MainWindowConvertsAFileFromHelperWithTheStoredSettings()
        {
            // The installed defaults select MP3 in enUS at speed 0, which produce the three
            // parameter lines checked below.
            InstalledSettings.Install();
            string file = InstalledSettings.NewFile("Annual Report.pdf", "%PDF report");
            var dto = Process(file);

            string token = await SyvoDorServiceCall.GetTokenAsync(UserSettings.GetInstance.UserName, UserSettings.GetInstance.Password);
            using (var client = MainWindowClient(token))
            {
                // The result URL ends in the name the service gives: the sent file name without
                // its extension, plus the target extension.
                var urls = await SyvoDorServiceCall.SyvoDorConvertAsync(dto, client, token);

                string url = Assert.Single(urls);
                string resultName = url.Substring(url.LastIndexOf("/") + 1);
                // The name arrives in lower case, "annual report", not "Annual Report".
                Assert.Equal("annual report.mp3", resultName);
                // CustomFileNamesMapping is keyed by that lower-case name, which is how the
                // original spelling can be looked up again.
                Assert.True(dto.CustomFileNamesMapping.ContainsKey(Path.GetFileNameWithoutExtension(resultName)));
                using (var webClient = new WebClient())
                {
                    // The body is each parameter as a key=value line, then the file's content;
                    // deliverymethod is taken out of the parameters by the service, so it is not
                    // listed.
                    Assert.Equal("jobtype=Mp3\nlanguage=enUS\nspeedoptions=0\n%PDF report", webClient.DownloadString(url));
                }
            }
        }

        [Fact]
        public void DoneWindowSignsInWithTheDtoUserAndGetsOneUrlAFile()
        {
            // The sync call gets no token; it signs in with dto.UserName and dto.Password, so both
            // are copied from the installed user.
            InstalledSettings.Store(s => s.DefaultConversionType = "Braille");
            var dto = Process(InstalledSettings.NewFile("first.rtf"), InstalledSettings.NewFile("Second.rtf"));
            dto.UserName = UserSettings.GetInstance.UserName;
            dto.Password = UserSettings.GetInstance.Password;

            var urls = SyvoDorServiceCall.SyvoDorConvert(dto);

            // One URL comes back for each file, in the order sent, with "Second" lower-cased to
            // "second.brl".
            Assert.Equal(new[] { "first.brl", "second.brl" }, urls.Select(x => x.Substring(x.LastIndexOf("/") + 1)));
        }

        [Fact]
        public void EmailDeliveryAnswersNoUrlAndMailsTheResult()
        {
            // With email delivery, the address is sent as an "email" parameter, and the service
            // writes the results to <outbox>/<address>/ instead of answering URLs.
            InstalledSettings.Store(s =>
            {
                s.DefaultConversionType = "Accessibility";
                s.ConvertedResultLocation_typeDefault = "email";
                s.ConvertedResultLocation_email = "reader@mail.example";
            });
            var dto = Process(InstalledSettings.NewFile("slides.pptx", "slides"));
            dto.UserName = UserSettings.GetInstance.UserName;
            dto.Password = UserSettings.GetInstance.Password;

            Assert.Empty(SyvoDorServiceCall.SyvoDorConvert(dto));

            // Accessibility with a .pptx source selects OFF_PDFA, which the service turns into a
            // .pdf name; the email parameter also appears in the echoed header.
            Assert.Equal("jobtype=Accessibility\ntargetdocumentformat=OFF_PDFA\nemail=reader@mail.example\nslides",
                File.ReadAllText(Path.Combine(standIn.Outbox, "reader@mail.example", "slides.pdf")));
        }

        [Fact]
        public async Task RefusedSignInAndRefusedConversionFailTheCaller()
        {
            // An empty password makes the service's sign-in answer 401, which both sign-in paths
            // surface as HttpRequestException.
            InstalledSettings.Install();
            var dto = Process(InstalledSettings.NewFile("notes.txt"));
            dto.UserName = UserSettings.GetInstance.UserName;
            dto.Password = string.Empty;

            await Assert.ThrowsAsync<HttpRequestException>(() => SyvoDorServiceCall.GetTokenAsync(dto.UserName, dto.Password));
            Assert.Throws<HttpRequestException>(() => SyvoDorServiceCall.SyvoDorConvert(dto));
            using (var client = MainWindowClient("not-a-token"))
            {
                // A token the service never issued gets 401 on the conversion request itself.
                await Assert.ThrowsAsync<HttpRequestException>(() => SyvoDorServiceCall.SyvoDorConvertAsync(dto, client, "not-a-token"));
            }
        }
    }
}
