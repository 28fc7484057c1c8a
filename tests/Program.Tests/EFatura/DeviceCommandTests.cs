/*
 * Runs each device command of EFaturaConsole as its own process against one SoftHSM token and
 * checks the decoded result objects. Every test in the class shares that token through the xUnit
 * class fixture. ReadSlot fetches the token's slot with its certificate and key handles, and
 * Settings packs those handles with a PIN into the Base64 settings argument that getdeviceinfo and
 * signdata take. Apart from that, the tests cover a wrong PIN, a missing library, a wrong object
 * in place of settings and a malformed command line.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using EFaturaContracts;
using EFaturaContracts.Result;
using Xunit;

namespace Program.Tests.EFatura
{
    public class DeviceCommandTests : IClassFixture<SoftHsmToken>
    {
        private readonly SoftHsmToken _token;

        public DeviceCommandTests(SoftHsmToken token)
        {
            _token = token;
        }

        /// <summary>
        /// Single() requires exactly one certificate, one private key and one public key in the
        /// slot. The fixture imports one key pair and one certificate, so that holds for its token.
        /// </summary>
        private string Settings(NSlot slot, string pin = SoftHsmToken.Pin)
        {
            var settings = new NSignatureSettings
            {
                LibraryPath = SoftHsmToken.LibraryPath,
                SlotId = slot.SlotId,
                Password = pin,
                CertificateHandle = slot.SignerCertificates.Single().HandleId,
                PrivateKeyHandle = slot.SignerPrivateKeys.Single().HandleId,
                PublicKeyHandle = slot.SignerPublicKeys.Single().HandleId
            };
            // The object is serialized by Helpers and then Base64-encoded, so it can travel as a
            // single command-line argument.
            return Convert.ToBase64String(Helpers.ObjectToByteArray(settings));
        }

        private NSlot ReadSlot()
        {
            // The slot id goes out as decimal text. Any other result code fails the calling test
            // at this point.
            var result = ConsoleRunner.RunAndDecode<GetSlotInfoResult>(_token.Environment, "getslotInfo", SoftHsmToken.LibraryPath, SoftHsmToken.Pin, _token.SlotId.ToString());
            Assert.Equal(ResultCodes.Success, result.ResultCode);
            return result.Slot;
        }

        [Fact]
        public void GetLibraryInfo_ListsTheLibraryAndTheToken()
        {
            var result = ConsoleRunner.RunAndDecode<GetDeviceInfoResult>(_token.Environment, "getlibraryinfo", SoftHsmToken.LibraryPath);

            Assert.Equal(ResultCodes.Success, result.ResultCode);
            Assert.Equal("Implementation of PKCS11", result.DeviceInfo.LibraryDescription);
            // The label is the one the fixture gave its token when it initialized it.
            Assert.Equal("EFTEST", result.DeviceInfo.Slots.Single(s => s.SlotId == _token.SlotId).Token.Label);
        }

        [Fact]
        public void GetLibraryInfo_MissingLibraryGivesError()
        {
            // The library path does not exist, so the command cannot load it. Both the error code
            // and the null DeviceInfo are checked.
            var result = ConsoleRunner.RunAndDecode<GetDeviceInfoResult>(_token.Environment, "getlibraryinfo", "/yok/libpkcs11.so");

            Assert.Equal(ResultCodes.Error, result.ResultCode);
            Assert.Null(result.DeviceInfo);
        }

        [Fact]
        public void GetDeviceInfoByPassword_FindsPrivateKeysOnlyWithThePin()
        {
            var withPin = ConsoleRunner.RunAndDecode<GetDeviceInfoResult>(_token.Environment, "getdeviceinfobypassword", SoftHsmToken.LibraryPath, SoftHsmToken.Pin);
            // Here the PIN argument is left out, so the session is not logged in.
            var withoutPin = ConsoleRunner.RunAndDecode<GetDeviceInfoResult>(_token.Environment, "getdeviceinfobypassword", SoftHsmToken.LibraryPath);

            // The token's free, uninitialized slot is left out.
            var slot = withPin.DeviceInfo.Slots.Single();
            Assert.Equal("signcert", slot.SignerCertificates.Single().Label);
            Assert.Equal(_token.Certificate, slot.SignerCertificates.Single().SignerCertificate.RawData);
            Assert.Equal("signkey", slot.SignerPrivateKeys.Single().Label);
            // Equal moduli show that the listed public and private keys belong to one pair.
            Assert.Equal(slot.SignerPublicKeys.Single().RsaParameters.Modulus, slot.SignerPrivateKeys.Single().RsaParameters.Modulus);
            Assert.Empty(withoutPin.DeviceInfo.Slots.Single().SignerPrivateKeys);
            // The certificate can still be read without a PIN, but the private keys are only
            // listed after login.
            Assert.Single(withoutPin.DeviceInfo.Slots.Single().SignerCertificates);
        }

        [Fact]
        public void GetDeviceInfoByPassword_ListsATokenThePinDoesNotOpenWithoutItsPrivateKeys()
        {
            // A copy of the fixture's tokens with a second token beside it, so that SoftHSM is loaded in this process once.
            var folder = ConsoleRunner.NewTempFolder();
            try
            {
                // The fixture's token store is copied, not shared, so creating the second token
                // leaves the fixture's files unchanged for the other tests.
                ConsoleRunner.RunTool("cp", null, "-r", Path.Combine(_token.Folder, "tokens"), folder);
                var environment = SoftHsmToken.Configure(folder);
                ConsoleRunner.RunTool("softhsm2-util", environment, "--init-token", "--free", "--label", "OTHER", "--so-pin", "87654321", "--pin", "654321");

                var result = ConsoleRunner.RunAndDecode<GetDeviceInfoResult>(environment, "getdeviceinfobypassword", SoftHsmToken.LibraryPath, SoftHsmToken.Pin);
                // This PIN opens neither token, so the command as a whole fails rather than
                // listing the slots without keys.
                var noToken = ConsoleRunner.RunAndDecode<GetDeviceInfoResult>(environment, "getdeviceinfobypassword", SoftHsmToken.LibraryPath, "111111");

                Assert.Equal(ResultCodes.Success, result.ResultCode);
                Assert.Equal(2, result.DeviceInfo.Slots.Count);
                Assert.Equal("signkey", result.DeviceInfo.Slots.Single(s => s.SlotId == _token.SlotId).SignerPrivateKeys.Single().Label);
                // The other token was initialized with a different user PIN and holds no keys. It
                // is listed all the same, with an empty list of private keys.
                Assert.Empty(result.DeviceInfo.Slots.Single(s => s.SlotId != _token.SlotId).SignerPrivateKeys);
                Assert.Equal(ResultCodes.Error, noToken.ResultCode);
                Assert.Contains("CKR_PIN_INCORRECT", noToken.ResultMessage);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void GetSlotInfo_WrongPinGivesTheTokensError()
        {
            // The error text that the token reports is passed through into ResultMessage, which is
            // why the test can look for it.
            var result = ConsoleRunner.RunAndDecode<GetSlotInfoResult>(_token.Environment, "getslotInfo", SoftHsmToken.LibraryPath, "000000", _token.SlotId.ToString());

            Assert.Equal(ResultCodes.Error, result.ResultCode);
            Assert.Contains("CKR_PIN_INCORRECT", result.ResultMessage);
        }

        [Fact]
        public void GetDeviceInfo_LoadsTheObjectsOfTheStoredHandles()
        {
            var slot = ReadSlot();

            // The handles come from an earlier console run, so this checks that the stored handles
            // still find the same objects in a new process.
            var result = ConsoleRunner.RunAndDecode<GetDeviceInfoResult>(_token.Environment, "getdeviceinfo", Settings(slot));

            Assert.Equal(ResultCodes.Success, result.ResultCode);
            var found = result.DeviceInfo.Slots.Single();
            Assert.Equal(slot.SignerCertificates.Single().HandleId, found.SignerCertificates.Single().HandleId);
            Assert.Equal(_token.Certificate, found.SignerCertificates.Single().SignerCertificate.RawData);
            Assert.Equal("signkey", found.SignerPrivateKeys.Single().Label);
        }

        [Fact]
        public void GetDeviceInfo_OtherObjectThanSettingsGivesError()
        {
            // A serialized BaseResult takes the place of NSignatureSettings, so decoding the
            // settings yields the wrong type.
            var blob = Convert.ToBase64String(Helpers.ObjectToByteArray(new BaseResult()));

            var result = ConsoleRunner.RunAndDecode<GetDeviceInfoResult>(_token.Environment, "getdeviceinfo", blob);

            Assert.Equal(ResultCodes.Error, result.ResultCode);
        }

        [Fact]
        public void SignData_SignatureVerifiesWithTheTokensPublicKey()
        {
            var slot = ReadSlot();
            var data = Encoding.UTF8.GetBytes("<SignedInfo>fatura</SignedInfo>");

            var result = ConsoleRunner.RunAndDecode<SignDataResult>(_token.Environment, "signdata", Convert.ToBase64String(data), Settings(slot));

            Assert.Equal(ResultCodes.Success, result.ResultCode);
            using (var rsa = new RSACryptoServiceProvider())
            {
                rsa.ImportParameters(slot.SignerPublicKeys.Single().RsaParameters);
                // RSACryptoServiceProvider.VerifyData checks a PKCS#1 v1.5 signature over a
                // SHA-256 hash of the data, so the token must have signed in that scheme.
                Assert.True(rsa.VerifyData(data, "SHA256", result.SignatureBytes));
            }
        }

        [Fact]
        public void SignData_WrongPinGivesError()
        {
            var slot = ReadSlot();

            // The handles are valid but the PIN is wrong, so the login fails before anything is
            // signed.
            var result = ConsoleRunner.RunAndDecode<SignDataResult>(_token.Environment, "signdata", Convert.ToBase64String(new byte[] { 1 }), Settings(slot, "000000"));

            Assert.Equal(ResultCodes.Error, result.ResultCode);
            Assert.Null(result.SignatureBytes);
        }

        /// <summary>
        /// Each row is a command line the console must refuse: a missing or extra argument, "x" in
        /// the place of the slot id, or an unknown command.
        /// </summary>
        [Theory]
        [InlineData("getdeviceinfo")]
        [InlineData("getdeviceinfobypassword")]
        [InlineData("getslotInfo", "lib", "pin")]
        [InlineData("getslotInfo", "lib", "pin", "x")]
        [InlineData("getlibraryinfo")]
        [InlineData("signdata", "data")]
        [InlineData("render", "a.xml")]
        [InlineData("renderxslt", "a.xml", "a.xslt")]
        [InlineData("getProxy", "extra")]
        [InlineData("hasModule")]
        [InlineData("yok")]
        public void WrongArguments_AreAnswered(params string[] args)
        {
            // This answer is plain text rather than Base64, so Run is used and no decoding takes
            // place.
            Assert.Equal("Wrong type of arguments", ConsoleRunner.Run(null, args));
        }
    }
}
