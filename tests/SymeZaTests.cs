using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Resources;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using CefSharp;
using SymeZa;
using Xunit;

namespace item.FenriVo.Tests
{
    /// <summary>SymeZa's parts that run without WPF: the served-file and payload encryption, the updater configuration, the local: scheme, the German texts.</summary>
    public class SymeZaTests : IDisposable
    {
        static readonly byte[] Password = Encoding.ASCII.GetBytes("K3y-007");
        /// <summary>
        /// 5000 bytes whose values are i * 7 wrapped to a byte, so the data is not uniform and an
        /// unchanged copy would stand out.
        /// </summary>
        static readonly byte[] Data = Enumerable.Range(0, 5000).Select(i => (byte)(i * 7)).ToArray();
        readonly string dir = Path.Combine(Path.GetTempPath(), "SymeZaTests-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(dir))
                Directory.Delete(dir, true);
        }

        [Fact]
        public void ObfuscatedFileDecodesWithItsPassword()
        {
            var served = Encryptor.ObfuscateDataStream<AesManaged>(Data, Data.Length, Password);

            // Only the first Data.Length bytes are compared, since the output may be longer than
            // the input.
            Assert.NotEqual(Data, served.Take(Data.Length));
            Assert.Equal(Data, Encryptor.DeobfuscateDataStream<AesManaged>(served, Password));
        }

        [Fact]
        public void CorruptObfuscatedFileGivesNull()
        {
            var served = Encryptor.ObfuscateDataStream<AesManaged>(Data, Data.Length, Password);
            // Flipping bits in the final byte must make decoding return null rather than wrong
            // data.
            served[served.Length - 1] ^= 0x5A;

            Assert.Null(Encryptor.DeobfuscateDataStream<AesManaged>(served, Password));
        }

        [Fact]
        public void PayloadDecryptsOnlyWithTheSendersSignature()
        {
            using (var sender = new RSACryptoServiceProvider(2048))
            using (var receiver = new RSACryptoServiceProvider(2048))
            using (var stranger = new RSACryptoServiceProvider(2048))
            {
                var message = Encoding.UTF8.GetBytes("Name=N;Email=n@example.org");
                var packet = Encryptor.EncryptPayload(message, sender, receiver);

                // The second argument is the sender's key. With the stranger's key in its place
                // the payload is refused and null comes back.
                Assert.Equal(message, Encryptor.DecryptPayload(packet, sender, receiver));
                Assert.Null(Encryptor.DecryptPayload(packet, stranger, receiver));
            }
        }

        [Fact]
        public void ConfigKeepsUserDataVersionsAndLocalHost()
        {
            Directory.CreateDirectory(dir);
            var file = Path.Combine(dir, "UpdaterConfig.xml");
            // Update_URL_FTP is left unset, so the value read back below is the class's default.
            var config = new UpdaterConfig { Name = "N", Language = "en-US", PrivacyPermissionGranted = true, Update_URL_WEB = "http://127.0.0.1:8080" };
            config.Versions.Add(new VersionStatus { Name = "FenriVo 1.2", ShouldBeInstalled = true, ExecutablePath = "FenriVo 1.2/item.FenriVo.exe", HasExecutable = true });
            config.SerializeToXML(file);

            var read = UpdaterConfig.DeserializeFromXML(file);

            Assert.Equal("N", read.Name);
            Assert.True(read.PrivacyPermissionGranted);
            Assert.Equal("http://127.0.0.1:8080", read.Update_URL_WEB);
            Assert.Equal("updates.example:79", read.Update_URL_FTP);
            var version = Assert.Single(read.Versions);
            Assert.Equal("FenriVo 1.2", version.Name);
            Assert.True(version.ShouldBeInstalled);
            Assert.Equal("FenriVo 1.2/item.FenriVo.exe", version.ExecutablePath);
        }

        [Fact]
        public void MissingConfigIsCreatedWithDefaults()
        {
            var file = Path.Combine(dir, "sub", "UpdaterConfig.xml");

            // Reading a missing file in a missing subfolder creates both, filled with default
            // values.
            var config = UpdaterConfig.DeserializeFromXML(file);

            Assert.Equal("http://updater.example", config.Update_URL_WEB);
            Assert.Empty(config.Versions);
            Assert.True(File.Exists(file));
            // The second read loads the file that the first read wrote.
            Assert.Equal("", UpdaterConfig.DeserializeFromXML(file).Name);
        }

        [Fact]
        public void LocalSchemeServesFilesInFoldersWithSpaces()
        {
            Directory.CreateDirectory(Path.Combine(dir, "My News"));
            File.WriteAllText(Path.Combine(dir, "My News", "index.html"), "news");
            var handler = new LocalSchemeHandler();
            var callback = new Callback();

            // The folder name keeps its space unescaped in the URL. The handler may answer later,
            // so the test waits on the callback.
            handler.ProcessRequestAsync(new Request { Url = "local://" + dir + "/My News/index.html" }, callback);

            Assert.True(callback.Done.Wait(5000));
            Assert.True(callback.Continued);
            Assert.Equal("text/html", handler.MimeType);
            Assert.Equal("news", new StreamReader(handler.Stream).ReadToEnd());
        }

        [Fact]
        public void GermanTextsHaveTheEnglishKeysAndAreChosenForGerman()
        {
            var texts = new ResourceManager("SymeZa.Translation.TextResources.Resources", typeof(UpdaterConfig).Assembly);
            // Resource sets are read with tryParents false, so each culture yields only its own
            // keys; "" gives the neutral resources.
            Func<string, string[]> keys = culture => texts.GetResourceSet(new CultureInfo(culture), true, false).Cast<DictionaryEntry>().Select(e => (string)e.Key).OrderBy(k => k).ToArray();
            item.Translation.TranslationEngine.Initialize();

            Assert.Equal(keys(""), keys("de"));
            Assert.Equal("Aktualisieren", item.Translation.TranslationEngine.Engine.TranslateString("Button_Update", new CultureInfo("de-DE")));
        }

        class Request : IRequest
        {
            public string Url { get; set; }
        }

        class Callback : ICallback
        {
            public readonly ManualResetEventSlim Done = new ManualResetEventSlim();
            public bool Continued;
            public void Continue() { Continued = true; Done.Set(); }
            /// <summary>
            /// Cancel releases the wait without setting Continued, so a refused request fails the
            /// Continued assertion.
            /// </summary>
            public void Cancel() { Done.Set(); }
            public void Dispose() { }
        }
    }
}
