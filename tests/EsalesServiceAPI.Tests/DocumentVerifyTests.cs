/*
 * Runs the API as Program builds it against the local verification service from the same solution,
 * then checks its JSON answers through one shared client. The fixture must start the verification
 * server before reading its address, and it gives that address to the API as AppSettings:baseurl.
 * Each test sends a bank or GST/PAN request and reads status, message or data from the parsed
 * body.
 */
extern alias VerificationApi;

using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Xunit;

namespace EsalesServiceAPI.Tests
{
    // The API as Program builds it, pointed at the verification stand-in started on a free loopback port
    public class ServiceFixture : IDisposable
    {
        /// <summary>
        /// The extern alias tells the verification program's top-level Program type apart from the
        /// API's own Program.
        /// </summary>
        private readonly WebApplicationFactory<VerificationApi::Program> verification = new();
        private readonly WebApplicationFactory<Program> api;
        public readonly HttpClient client;

        public ServiceFixture()
        {
            // Port 0 lets the operating system pick a free port, and Kestrel serves real sockets
            // that the API's outgoing HTTP calls can reach.
            verification.UseKestrel(0);
            verification.StartServer();
            string baseurl = verification.ClientOptions.BaseAddress.ToString().TrimEnd('/');
            api = new WebApplicationFactory<Program>()
                .WithWebHostBuilder(builder => builder.UseSetting("AppSettings:baseurl", baseurl));
            client = api.CreateClient();
        }

        public void Dispose()
        {
            api.Dispose();
            verification.Dispose();
        }
    }

    /// <summary>
    /// xUnit builds one ServiceFixture for the whole class and disposes it after the last test, so
    /// every test shares both servers.
    /// </summary>
    public class DocumentVerifyTests : IClassFixture<ServiceFixture>
    {
        private readonly HttpClient client;

        public DocumentVerifyTests(ServiceFixture fixture)
        {
            client = fixture.client;
        }

        /// <summary>
        /// Returns the parsed body without checking the HTTP status, so error envelopes can be
        /// asserted too.
        /// </summary>
        private async Task<JsonElement> ValidateBank(string accno, string ifsc)
        {
            var response = await client.PostAsJsonAsync("/api/v1/ValidateBank", new { accno, ifsc });
            return await response.Content.ReadFromJsonAsync<JsonElement>();
        }

        /// <summary>
        /// The text goes out as the file contents. The verification service keeps the bytes and
        /// searches them as UTF-8 text, so the number written here is what it reads.
        /// </summary>
        private async Task<JsonElement> GSTPANVerify(string gstText, string panText)
        {
            using var form = new MultipartFormDataContent();
            form.Add(new StringContent(gstText), "gstfile", "gst.txt");
            form.Add(new StringContent(panText), "panfile", "pan.txt");
            var response = await client.PostAsync("/api/v1/GSTPANVerify", form);
            return await response.Content.ReadFromJsonAsync<JsonElement>();
        }

        [Fact]
        public async Task SwaggerListsBothRoutes()
        {
            string swagger = await client.GetStringAsync("/swagger/v1/swagger.json");

            // The surrounding quotes match the exact path key, not just a prefix of a longer
            // route.
            Assert.Contains("\"/api/v1/GSTPANVerify\"", swagger);
            Assert.Contains("\"/api/v1/ValidateBank\"", swagger);
        }

        /// <summary>
        /// In each case the other field holds a value that would otherwise pass, so only the empty
        /// field can cause the error.
        /// </summary>
        [Theory]
        [InlineData("", "HDFC0000001", "Account Number is Mandatory")]
        [InlineData("50100012345678", "", "IFSC Code is Mandatory")]
        public async Task ValidateBankNeedsAccountAndIfsc(string accno, string ifsc, string message)
        {
            var body = await ValidateBank(accno, ifsc);

            Assert.Equal("Error", body.GetProperty("status").GetString());
            Assert.Equal(message, body.GetProperty("message").GetString());
        }

        [Fact]
        public async Task ValidateBankVerifiesListedAccount()
        {
            var body = await ValidateBank("50100012345678", "HDFC0000001");

            Assert.Equal("Bank details verified successfully", body.GetProperty("message").GetString());
            Assert.Equal("RAMESH KUMAR", body.GetProperty("data").GetProperty("name").GetString());
        }

        [Fact]
        public async Task ValidateBankRefusesUnlistedAccount()
        {
            // The service matches on account number and IFSC together, so this listed account with
            // another IFSC finds no entry and comes back with valid false.
            var body = await ValidateBank("50100012345678", "SBIN0000456");

            Assert.Equal("Invalid Bank details", body.GetProperty("message").GetString());
        }

        [Fact]
        public async Task GSTPANVerifyMatchesCertificateAndCard()
        {
            // The GST pattern finds "29ABCDE1234F1Z5". The registry then derives its PAN as
            // Substring(2, 10), "ABCDE1234F", which equals the PAN read from the card.
            var body = await GSTPANVerify("GSTIN: 29ABCDE1234F1Z5", "Permanent Account Number ABCDE1234F");

            Assert.Equal("GST and PAN verified successfully", body.GetProperty("message").GetString());
            var data = body.GetProperty("data");
            Assert.Equal("29ABCDE1234F1Z5", data.GetProperty("gst_detail").GetProperty("gstin").GetString());
            Assert.Equal("ABCDE1234F", data.GetProperty("gst_detail").GetProperty("pan").GetString());
            Assert.Equal("ABCDE1234F", data.GetProperty("pan_detail").GetProperty("pan").GetString());
        }

        [Fact]
        public async Task GSTPANVerifyReportsOtherPan()
        {
            // "XYZAB9876C" is a well-formed PAN that differs from the "ABCDE1234F" taken from the
            // GSTIN.
            var body = await GSTPANVerify("GSTIN: 29ABCDE1234F1Z5", "Permanent Account Number XYZAB9876C");

            Assert.Equal("GST and PAN are not matching", body.GetProperty("message").GetString());
            Assert.Equal("Error", body.GetProperty("status").GetString());
        }

        [Fact]
        public async Task GSTPANVerifyRefusesCertificateWithoutGstin()
        {
            // The text has no GSTIN for the GST pattern to find, so extraction reports valid false
            // before any PAN comparison.
            var body = await GSTPANVerify("no number here", "Permanent Account Number ABCDE1234F");

            Assert.Equal("GSTIN image is invalid!", body.GetProperty("message").GetString());
        }
    }
}
