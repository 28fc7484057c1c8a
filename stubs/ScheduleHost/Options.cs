// Stands in for the desktop scheduling application (the host): the option list a plug-in fills
// through the bridge, and the list of chosen values the host hands back when it runs the plug-in.
using System.Collections.Generic;
using System.Linq;
using ScheduleDataModel;

namespace ScheduleHost
{
    /// <summary>
    /// An option a plug-in offers: name, title, default and, for combo boxes and radio groups, the
    /// values to choose from. In the list the host runs a plug-in with, the value list holds the
    /// chosen value alone.
    /// </summary>
    public class ScheduleOption : IScheduleOption
    {
        public ScheduleOption(string name, string title, string defaultValue, TValueType valueType)
        {
            Name = name;
            Title = title;
            DefaultValue = defaultValue;
            ValueType = valueType;
            Values = new ScheduleOptionValueList();
        }

        public string Name { get; }
        public string Title { get; }
        public string DefaultValue { get; }
        public ScheduleOptionValueList Values { get; }

        public IScheduleOptionValueList ScheduleOptionValueList { get { return Values; } }
        public TValueType ValueType { get; }
    }

    /// <summary>
    /// The options of a plug-in, in the order it added them.
    /// </summary>
    public class ScheduleOptionList : List<ScheduleOption>, IScheduleOptionList
    {
        public int ScheduleOptionCount { get { return Count; } }

        public void AddScheduleOption(string name, string title, string defaultValue, TValueType valueType)
        {
            Add(new ScheduleOption(name, title, defaultValue, valueType));
        }

        public IScheduleOption GetScheduleOption(int index)
        {
            return this[index];
        }

        public IScheduleOption GetScheduleOptionByName(string name)
        {
            return this.FirstOrDefault(o => o.Name == name);
        }
    }

    /// <summary>
    /// A value of an option: name, title shown to the user, and value.
    /// </summary>
    public class ScheduleOptionValue : IScheduleOptionValue
    {
        public ScheduleOptionValue(string name, string title, string value)
        {
            Name = name;
            Title = title;
            Value = value;
        }

        public string Name { get; }
        public string Title { get; }
        public string Value { get; }
    }

    /// <summary>
    /// The values of an option.
    /// </summary>
    public class ScheduleOptionValueList : List<ScheduleOptionValue>, IScheduleOptionValueList
    {
        public int ScheduleOptionValueCount { get { return Count; } }

        public void AddScheduleOptionValue(string name, string title, string value)
        {
            Add(new ScheduleOptionValue(name, title, value));
        }

        public IScheduleOptionValue GetScheduleOptionValue(int index)
        {
            return this[index];
        }
    }
}
