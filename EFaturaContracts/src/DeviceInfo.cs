using System;
using System.Collections.Generic;

namespace EFaturaContracts
{
    /// <summary>
    /// A PKCS#11 library's general information and the slots with a token found through it.
    /// </summary>
    [Serializable]
    public class DeviceInfo
    {
        public string LibraryPath { get; set; }

        public string CryptokiVersion { get; set; }

        public string ManufacturerId { get; set; }

        public string LibraryDescription { get; set; }

        public string LibraryVersion { get; set; }

        public List<NSlot> Slots { get; set; }
    }
}
