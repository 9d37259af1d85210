using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Windows.Forms;
using LicenseModule.View;
using Xunit;

namespace MailBackup.Tests
{
    /// <summary>
    /// The activation window of LicenseModule: its checks, and the licence server stand-in (started by run-tests.sh) refusing
    /// </summary>
    public class ActivationTests
    {
        private static string Activate(string p_strCode)
        {
            using (ActivationWindow l_objWindow = new ActivationWindow())
            {
                l_objWindow.Show();
                l_objWindow.Controls["txtActivationCode"].Text = p_strCode;
                ((Button)l_objWindow.Controls["btnActivate"]).PerformClick();
                return l_objWindow.Validatelabel.Text;
            }
        }

        [Fact]
        public void EmptyCodeGivesItsMessage()
        {
            Assert.Equal("Should not be empty", Activate(""));
        }

        [Fact]
        public void WellFormedCodeIsRefusedByTheLicenceServer()
        {
            string l_strCode = new JwtSecurityTokenHandler().WriteToken(new JwtSecurityToken(claims: new[] { new Claim("Order", "ORD-1"),
                new Claim("OrderId", "11"), new Claim("AccessCode", "22"), new Claim("OrderDetailId", "33"), new Claim("ProductId", "173") }));
            Assert.Contains("(403)", Activate(l_strCode));
        }

        [Fact]
        public void CodeLackingAClaimOrWithATextIdIsInvalid()
        {
            JwtSecurityTokenHandler l_objHandler = new JwtSecurityTokenHandler();
            Assert.Equal("Invalid activation code", Activate(l_objHandler.WriteToken(new JwtSecurityToken(claims: new[] { new Claim("Order", "ORD-1"),
                new Claim("ProductId", "173") }))));
            Assert.Equal("Invalid activation code", Activate(l_objHandler.WriteToken(new JwtSecurityToken(claims: new[] { new Claim("Order", "ORD-1"),
                new Claim("OrderId", "eleven"), new Claim("AccessCode", "22"), new Claim("OrderDetailId", "33"), new Claim("ProductId", "173") }))));
        }
    }
}
