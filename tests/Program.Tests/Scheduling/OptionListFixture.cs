using System.Collections.Generic;
using System.Linq;
using ScheduleDataModel;

namespace Program.Tests.Scheduling
{
    /// <summary>
    /// The host's option list as the tests need it: options in the order added, each with its
    /// default and its value list.
    /// </summary>
    public class OptionListFixture : IScheduleOptionList
    {
        public readonly List<Option> Options = new List<Option>();

        public int ScheduleOptionCount => Options.Count;

        public void AddScheduleOption(string name, string title, string defaultValue, TValueType valueType)
        {
            Options.Add(new Option { Name = name, Default = defaultValue, ValueType = valueType });
        }

        public IScheduleOption GetScheduleOption(int index) => Options[index];

        public IScheduleOption GetScheduleOptionByName(string name) => Options.FirstOrDefault(x => x.Name == name);

        public Option this[string name] => Options.Single(x => x.Name == name);

        /// <summary>
        /// An option with its value list.
        /// </summary>
        public class Option : IScheduleOption, IScheduleOptionValueList
        {
            public string Name;
            public string Default;
            public readonly List<KeyValuePair<string, string>> Values = new List<KeyValuePair<string, string>>();

            public TValueType ValueType { get; set; }

            public IScheduleOptionValueList ScheduleOptionValueList => this;

            public int ScheduleOptionValueCount => Values.Count;

            public void AddScheduleOptionValue(string name, string title, string value)
            {
                Values.Add(new KeyValuePair<string, string>(name, value));
            }

            public IScheduleOptionValue GetScheduleOptionValue(int index) => null;
        }
    }
}
