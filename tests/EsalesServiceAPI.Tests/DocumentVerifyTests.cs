using System.Net.Http.Json;
using Microsoft.AspNetCore.Mvc.Testing;
using Xunit;

namespace EsalesServiceAPI.Tests
{
    public class DocumentVerifyTests : IClassFixture<WebApplicationFactory<Program>>
    {
        private readonly HttpClient client;

        public DocumentVerifyTests(WebApplicationFactory<Program> factory)
        {
            client = factory.CreateClient();
        }

        [Fact]
        public async Task SwaggerListsBothRoutes()
        {
            string swagger = await client.GetStringAsync("/swagger/v1/swagger.json");

            Assert.Contains("\"/api/v1/GSTPANVerify\"", swagger);
            Assert.Contains("\"/api/v1/ValidateBank\"", swagger);
        }

        [Theory]
        [InlineData("", "HDFC0000001", "Account Number is Mandatory")]
        [InlineData("50100012345678", "", "IFSC Code is Mandatory")]
        public async Task ValidateBankNeedsAccountAndIfsc(string accno, string ifsc, string message)
        {
            var response = await client.PostAsJsonAsync("/api/v1/ValidateBank", new { accno, ifsc });
            var body = await response.Content.ReadFromJsonAsync<Dictionary<string, object>>();

            Assert.Equal("Error", body!["status"].ToString());
            Assert.Equal(message, body["message"].ToString());
        }
    }
}
