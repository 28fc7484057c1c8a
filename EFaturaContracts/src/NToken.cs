using System;

namespace EFaturaContracts
{
    /// <summary>
    /// The token label, model and manufacturer shown with a slot.
    /// </summary>
    [Serializable]
    public class NToken
    {
        public string Label { get; set; }

        public string Model { get; set; }

        public string Manufacturer { get; set; }
    }
}
