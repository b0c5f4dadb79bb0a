/*
 * Checks first start and the amount-in-capitals conversion. TestEnv.Open must leave the config,
 * setting and main database files in place with an admin user. A damaged config file must fail
 * with an integrity-check message. HansCaculate.ToChinese must spell amounts with 零 for skipped
 * places and 整 when there are no jiao or fen.
 */
using System;
using System.Data.SQLite;
using System.IO;
using Client;
using Entity;
using Xunit;

namespace ReceiptExpert.Tests
{
    public class StartTests
    {
        [Fact]
        public void FirstStartCreatesPasswordProtectedDatabases()
        {
            TestEnv.Open();
            Assert.True(File.Exists(ClientContent.ConfigDataBase));
            Assert.True(File.Exists(ClientContent.SettingDataBase));
            Assert.True(File.Exists(ClientContent.MainDataBase));
            Assert.NotNull(EntityHelper.CreateHelper().FindUser("admin"));
            // Opened with no password, the main database must refuse a query, which shows the file
            // is encrypted rather than plain SQLite.
            using (SQLiteConnection connection = new SQLiteConnection("Data Source=" + ClientContent.MainDataBase))
            {
                connection.Open();
                Assert.ThrowsAny<SQLiteException>(() => new SQLiteCommand("SELECT COUNT(*) FROM users", connection).ExecuteScalar());
            }
        }

        [Fact]
        public void DamagedConfigDatabaseGivesIntegrityCheckError()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".db3");
            byte[] junk = new byte[8192];
            // A fixed seed keeps the junk bytes the same on every run, so a failure can be
            // repeated.
            new Random(7).NextBytes(junk);
            File.WriteAllBytes(path, junk);
            Exception ex = Assert.ThrowsAny<Exception>(() => LocalConfigProvider.DatabaseSet(path, ProductConfigInitor.DATABASE_PASSWORD));
            Assert.Contains("integrity check", ex.Message.ToLower());
        }
    }

    public class CapitalsTests
    {
        [Theory]
        [InlineData(1234.5, "壹仟贰佰叁拾肆元伍角")]
        [InlineData(100200.07, "壹拾万零贰佰元零柒分")]
        [InlineData(300, "叁佰元整")]
        [InlineData(0, "零元整")]
        public void AmountInChineseCapitals(double amount, string expected)
        {
            Assert.Equal(expected, HansCaculate.ToChinese(amount, HansStrategies.整));
        }
    }
}
