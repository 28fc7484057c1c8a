using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Dorlevel.Schedule
{
    /// <summary>
    /// Times the steps of a run: Start and Stop with the same description add up the elapsed time
    /// (and, when asked, the memory growth) of that step under ItemDescriptionPrefix + description.
    /// </summary>
    public class NetProfiler
    {
        private readonly Dictionary<string, Stopwatch> running = new Dictionary<string, Stopwatch>();
        private readonly Dictionary<string, long> startMemory = new Dictionary<string, long>();

        public string ItemDescriptionPrefix { get; set; }

        /// <summary>
        /// Total elapsed time per step.
        /// </summary>
        public Dictionary<string, TimeSpan> Elapsed { get; } = new Dictionary<string, TimeSpan>();

        /// <summary>
        /// Total memory growth in bytes per step that was started with calcMemory.
        /// </summary>
        public Dictionary<string, long> MemoryGrowth { get; } = new Dictionary<string, long>();

        public void Start(string description, bool calcMemory)
        {
            string key = ItemDescriptionPrefix + description;
            if (calcMemory) startMemory[key] = GC.GetTotalMemory(false);
            running[key] = Stopwatch.StartNew();
        }

        public void Stop(string description)
        {
            string key = ItemDescriptionPrefix + description;
            Stopwatch watch;
            if (!running.TryGetValue(key, out watch)) return;
            running.Remove(key);
            TimeSpan total;
            Elapsed.TryGetValue(key, out total);
            Elapsed[key] = total + watch.Elapsed;
            long memory;
            if (startMemory.TryGetValue(key, out memory))
            {
                startMemory.Remove(key);
                long grown;
                MemoryGrowth.TryGetValue(key, out grown);
                MemoryGrowth[key] = grown + GC.GetTotalMemory(false) - memory;
            }
        }
    }
}
