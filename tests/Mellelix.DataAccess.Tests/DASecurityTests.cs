using Mellelix.DataObjects;
using Xunit;

namespace Mellelix.DataAccess.Tests
{
    public class DASecurityTests
    {
        private readonly DASecurity _security = new DASecurity(Db.ConnectionString);

        [Fact]
        public void GetUserByUsernameFindsOnlyAnActiveUndeletedUser()
        {
            Db.Clear("User");
            Db.Save(new DOUser { Username = "ann", IsActive = true },
                    new DOUser { Username = "old", IsActive = false },
                    new DOUser { Username = "gone", IsActive = true, IsDeleted = true });

            Assert.Equal("ann", _security.GetUserByUsername("ann").Username);
            Assert.Null(_security.GetUserByUsername("old"));
            Assert.Null(_security.GetUserByUsername("gone"));
            Assert.Null(_security.GetUserByUsername("nobody"));
        }
    }
}
