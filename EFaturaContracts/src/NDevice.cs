using System;
using System.Collections.Generic;
using System.Linq;
using EFaturaContracts.Native;
using EFaturaContracts.Result;
using Net.Pkcs11Interop.Common;
using Net.Pkcs11Interop.HighLevelAPI;

namespace EFaturaContracts
{
    /// <summary>
    /// Reads a PKCS#11 library, its slots and tokens and the signing objects on them, and signs
    /// with a token's private key. Every error comes back as an Error result with its message.
    /// </summary>
    public static class NDevice
    {
        private static readonly Pkcs11InteropFactories Factories = new Pkcs11InteropFactories();

        /// <summary>
        /// The library's information and its slots with their tokens, without opening a session.
        /// </summary>
        public static GetDeviceInfoResult GetLibraryInfo(string path)
        {
            return GetDevice(path, library => ReadDeviceInfo(path, library, library.GetSlotList(SlotsType.WithTokenPresent).Select(ReadSlot)));
        }

        /// <summary>
        /// As GetLibraryInfo, with the signing objects of every initialized token; with a pin the
        /// private keys are found too. A token the pin does not open is listed without its private
        /// keys; when the pin opens none of them, the login's error is the result.
        /// </summary>
        public static GetDeviceInfoResult GetDeviceInfo(string path, string password)
        {
            return GetDevice(path, library =>
            {
                var refusals = new List<Pkcs11Exception>();
                var slots = library.GetSlotList(SlotsType.WithTokenPresent)
                    .Where(s => s.GetTokenInfo().TokenFlags.TokenInitialized)
                    .Select(s => ReadSlotObjects(s, password, (slot, session) => slot.FindSignatureObjects(session), refusals.Add))
                    .ToList();
                if (refusals.Count > 0 && refusals.Count == slots.Count)
                    throw refusals[0];
                return ReadDeviceInfo(path, library, slots);
            });
        }

        public static GetSlotInfoResult GetSlotInfo(string path, string password, int slotId)
        {
            return Run(() =>
            {
                using (var library = LoadLibrary(path))
                {
                    var slot = ReadSlotObjects(FindSlot(library, slotId), password, (s, session) => s.FindSignatureObjects(session));
                    return new GetSlotInfoResult { ResultCode = ResultCodes.Success, Slot = slot };
                }
            });
        }

        /// <summary>
        /// The device and the one slot of the signing settings, with the objects whose handles the
        /// settings hold.
        /// </summary>
        public static GetDeviceInfoResult GetDeviceInfoUsingSignatureSettings(NSignatureSettings settings)
        {
            if (settings == null)
                return new GetDeviceInfoResult { ResultCode = ResultCodes.Error, ResultMessage = "İmza ayarları okunamadı" };

            return GetDevice(settings.LibraryPath, library =>
            {
                var slot = ReadSlotObjects(FindSlot(library, settings.SlotId), settings.Password, (s, session) =>
                {
                    // Handles are given out per process to objects a search has returned.
                    s.FindSignatureObjects(session);
                    s.FindSignatureObjects(session, settings);
                });
                return ReadDeviceInfo(settings.LibraryPath, library, new[] { slot });
            });
        }

        /// <summary>
        /// Signs the data with the settings' private key (SHA-256 with RSA PKCS#1 v1.5).
        /// </summary>
        public static SignDataResult SignData(byte[] data, NSignatureSettings settings)
        {
            if (settings == null)
                return new SignDataResult { ResultCode = ResultCodes.Error, ResultMessage = "İmza ayarları okunamadı" };

            return Run(() =>
            {
                using (var library = LoadLibrary(settings.LibraryPath))
                using (var session = new Session(FindSlot(library, settings.SlotId).OpenSession(SessionType.ReadOnly)))
                {
                    session.Inner.Login(CKU.CKU_USER, settings.Password);
                    try
                    {
                        // Handles are given out per process to objects a search has returned.
                        new NSlot().FindSignatureObjects(session);
                        var key = session.Inner.Factories.ObjectHandleFactory.Create(unchecked((uint)settings.PrivateKeyHandle));
                        using (var mechanism = session.Inner.Factories.MechanismFactory.Create(CKM.CKM_SHA256_RSA_PKCS))
                        {
                            return new SignDataResult { ResultCode = ResultCodes.Success, SignatureBytes = session.Inner.Sign(mechanism, key, data) };
                        }
                    }
                    finally
                    {
                        session.Inner.Logout();
                    }
                }
            });
        }

        private static GetDeviceInfoResult GetDevice(string path, Func<IPkcs11Library, DeviceInfo> read)
        {
            return Run(() =>
            {
                using (var library = LoadLibrary(path))
                {
                    return new GetDeviceInfoResult { ResultCode = ResultCodes.Success, DeviceInfo = read(library) };
                }
            });
        }

        /// <summary>The result that read gives, or an Error result with the message of what it threw.</summary>
        private static T Run<T>(Func<T> read) where T : BaseResult, new()
        {
            try
            {
                return read();
            }
            catch (Exception ex)
            {
                return new T { ResultCode = ResultCodes.Error, ResultMessage = ex.Message };
            }
        }

        private static IPkcs11Library LoadLibrary(string path)
        {
            return Factories.Pkcs11LibraryFactory.LoadPkcs11Library(Factories, path, AppType.SingleThreaded);
        }

        private static ISlot FindSlot(IPkcs11Library library, int slotId)
        {
            var slot = library.GetSlotList(SlotsType.WithTokenPresent).FirstOrDefault(s => s.SlotId == unchecked((uint)slotId));
            if (slot == null)
                throw new Exception(string.Format("{0} numaralı slot bulunamadı", slotId));
            return slot;
        }

        private static DeviceInfo ReadDeviceInfo(string path, IPkcs11Library library, IEnumerable<NSlot> slots)
        {
            var info = library.GetInfo();
            return new DeviceInfo
            {
                LibraryPath = path,
                CryptokiVersion = info.CryptokiVersion,
                ManufacturerId = info.ManufacturerId,
                LibraryDescription = info.LibraryDescription,
                LibraryVersion = info.LibraryVersion,
                Slots = slots.ToList()
            };
        }

        private static NSlot ReadSlot(ISlot slot)
        {
            var token = slot.GetTokenInfo();
            return new NSlot
            {
                SlotId = unchecked((int)slot.SlotId),
                SlotDescription = slot.GetSlotInfo().SlotDescription,
                Token = new NToken { Label = token.Label, Model = token.Model, Manufacturer = token.ManufacturerId }
            };
        }

        /// <summary>
        /// Reads the slot, then opens a read-only session, logs in when a pin is given and lets
        /// find fill the slot's object lists. With refused given, a failed login is handed to it and
        /// the objects are found without the pin.
        /// </summary>
        private static NSlot ReadSlotObjects(ISlot slot, string password, Action<NSlot, Session> find, Action<Pkcs11Exception> refused = null)
        {
            var result = ReadSlot(slot);
            using (var session = new Session(slot.OpenSession(SessionType.ReadOnly)))
            {
                if (password != null)
                {
                    try
                    {
                        session.Inner.Login(CKU.CKU_USER, password);
                    }
                    catch (Pkcs11Exception ex) when (refused != null)
                    {
                        refused(ex);
                        password = null;
                    }
                }
                find(result, session);
                if (password != null)
                    session.Inner.Logout();
            }
            return result;
        }
    }
}
