// Stand-in for the CommandLineParser 1.9 API: the members that src/Program.cs calls, parsing
// the arguments into the options object and building its usage text.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace CommandLine
{
    [AttributeUsage(AttributeTargets.Property)]
    public class OptionAttribute : Attribute
    {
        internal readonly string ShortName, LongName;

        public OptionAttribute(char shortName, string longName)
        {
            ShortName = "-" + shortName;
            LongName = "--" + longName;
        }

        public bool Required { get; set; }
        public object DefaultValue { get; set; }
        public string HelpText { get; set; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class HelpOptionAttribute : Attribute { }

    public class Parser
    {
        public static readonly Parser Default = new Parser();
        internal static readonly List<string> Errors = new List<string>();

        public bool ParseArguments(string[] args, object options)
        {
            Errors.Clear();
            Dictionary<PropertyInfo, OptionAttribute> all = Options(options);
            var left = new Dictionary<PropertyInfo, OptionAttribute>(all);
            bool help = false;
            // Each argument must be a whole option or its value; unlike CommandLineParser, this
            // stub does not split --name=value or grouped short flags such as -ab, so they are
            // reported as unknown options.
            for (int i = 0; i < args.Length; i++)
            {
                PropertyInfo property = null;
                foreach (var pair in all)
                    if (args[i] == pair.Value.ShortName || args[i] == pair.Value.LongName)
                        property = pair.Key;
                if (args[i] == "--help")
                    help = true;
                else if (property == null)
                    Errors.Add("Unknown option: " + args[i]);
                else if (property.PropertyType == typeof(bool))
                    property.SetValue(options, true);
                else if (i + 1 < args.Length)
                    property.SetValue(options, Convert.ChangeType(args[++i], property.PropertyType));
                else
                    Errors.Add(args[i] + " has no value.");
                if (property != null)
                    left.Remove(property);
            }
            foreach (var pair in left)
            {
                if (pair.Value.Required)
                    Errors.Add(pair.Value.ShortName + "/" + pair.Value.LongName + " is missing.");
                else if (pair.Value.DefaultValue != null)
                    pair.Key.SetValue(options, pair.Value.DefaultValue);
            }
            if (help)
                Errors.Clear();
            else if (Errors.Count == 0)
                return true;
            // This stub writes the help text to standard output, while the library's
            // Parser.Default writes it to standard error.
            foreach (MethodInfo method in options.GetType().GetMethods())
                if (method.IsDefined(typeof(HelpOptionAttribute), false))
                    Console.WriteLine(method.Invoke(options, null));
            return false;
        }

        internal static Dictionary<PropertyInfo, OptionAttribute> Options(object options)
        {
            var found = new Dictionary<PropertyInfo, OptionAttribute>();
            foreach (PropertyInfo property in options.GetType().GetProperties())
            {
                var option = (OptionAttribute)Attribute.GetCustomAttribute(property, typeof(OptionAttribute));
                if (option != null)
                    found.Add(property, option);
            }
            return found;
        }
    }
}

namespace CommandLine.Text
{
    public class HelpText
    {
        private readonly StringBuilder text = new StringBuilder("Usage:\n");

        public static HelpText AutoBuild(object options, Action<HelpText> onError)
        {
            HelpText help = new HelpText();
            foreach (OptionAttribute option in Parser.Options(options).Values)
                help.text.AppendFormat("  {0}, {1}\t{2}{3}\n", option.ShortName, option.LongName,
                  option.Required ? "Required. " : "", option.HelpText);
            if (Parser.Errors.Count > 0)
                onError(help);
            return help;
        }

        public static void DefaultParsingErrorsHandler(object options, HelpText current)
        {
            current.text.Append("ERROR(S):\n");
            foreach (string error in Parser.Errors)
                current.text.Append("  " + error + "\n");
        }

        public static implicit operator string(HelpText help)
        {
            return help.text.ToString();
        }
    }
}
