/*
 * Tests of the framework parts the program relies on. They cover the logger's output as captured
 * by an NLog memory target, the translation engine's fallback for keys it cannot find, the guard
 * extension methods and the password hash of MD5CryptoService.
 */
using System;
using System.Globalization;
using LanriRen.AFW.Core.Logging;
using LanriRen.AFW.Shared.Cryptography;
using LanriRen.AFW.Shared.Exceptions;
using AfwTranslation = LanriRen.AFW.Shared.Translation.Translation;
using NLog;
using NLog.Config;
using NLog.Targets;
using Xunit;

namespace item.FenriVo.Tests
{
    public class AfwLoggerTests
    {
        [Fact]
        public void WritesThroughNLogWithContextAndExceptionChain()
        {
            // The layout joins level, logger name, message and the Context event property with
            // bars, the exact form the asserts compare.
            var memory = new MemoryTarget { Layout = "${level}|${logger}|${message}|${event-properties:Context}" };
            var config = new LoggingConfiguration();
            config.AddRuleForAllLevels(memory);
            // Replacing LogManager.Configuration sends every logger of the process to the memory
            // target, so the AfwLogger created next writes there.
            LogManager.Configuration = config;

            var logger = AfwLogger.Create(typeof(AfwLoggerTests));
            logger.LogInfo("connected", "udp");
            logger.LogError(new InvalidOperationException("outer", new Exception("inner")));

            Assert.Equal("Info|item.FenriVo.Tests.AfwLoggerTests|connected|udp", memory.Logs[0]);
            // The inner exception's message follows the outer one's on a new line after "-> ";
            // StartsWith leaves room for whatever comes after it.
            Assert.StartsWith("Error|item.FenriVo.Tests.AfwLoggerTests|outer" + Environment.NewLine + "-> inner", memory.Logs[1]);
        }
    }

    /// <summary>
    /// xUnit runs classes of one collection one after another; Initialize below sets the engine
    /// that later calls read through AfwTranslation.Engine.
    /// </summary>
    [Collection("Translation")]
    public class TranslationEngineTests
    {
        [Fact]
        public void MissingKeyFallsBackToTheTextAfterTheFirstUnderscore()
        {
            AfwTranslation.Initialize(new item.FenriVo.Translation.ResourceProvider());

            // The provider holds no text for this key, so the engine returns what follows the
            // first underscore; a key without an underscore comes back unchanged.
            Assert.Equal("Connect_Now", AfwTranslation.Engine.TranslateString("Button_Connect_Now", CultureInfo.InvariantCulture));
            Assert.Equal("NoUnderscore", AfwTranslation.Engine.TranslateString("NoUnderscore"));
        }
    }

    public class GuardAndHashTests
    {
        [Fact]
        public void GuardsThrowAsTheirCodeSays()
        {
            Assert.Equal(5, 5.ThrowIfViolates(v => v > 0, "positive"));
            Assert.Equal("-1: positive", Assert.Throws<PolicyException>(() => (-1).ThrowIfViolates(v => v > 0, "positive")).Message);
            Assert.Throws<NullReferenceException>(() => ((string)null).ThrowIfNull("name"));
            // Guid.Empty counts as null for ThrowIfNull, and a string of spaces counts as empty
            // for ThrowIfNullOrEmpty, which names the parameter in the exception.
            Assert.Throws<NullReferenceException>(() => Guid.Empty.ThrowIfNull("id"));
            Assert.Equal("name", Assert.Throws<ArgumentNullException>(() => "  ".ThrowIfNullOrEmpty("name")).ParamName);
        }

        [Fact]
        public void PasswordHashIsTheUpperHexMd5OfTheAsciiBytes()
        {
            // The expected hash is upper-case hexadecimal with no separators, and a null password
            // throws rather than hashing.
            Assert.Equal("5F9706BFAF87B74CDA08AE7B830DC6D0", new MD5CryptoService().GeneratePasswordHash("password"));
            Assert.Throws<ArgumentNullException>(() => new MD5CryptoService().GeneratePasswordHash(null));
        }
    }
}
