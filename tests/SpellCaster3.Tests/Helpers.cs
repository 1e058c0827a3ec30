using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;
using Expand.Linq;
using SpellCaster3.Core;
using SpellCaster3.Forms;
using Xunit;

// Windows Forms under Mono: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SpellCaster3.Tests
{
    static class Helpers
    {
        /// <summary>
        /// Reads the ValidIconImageIndices.xml shipped beside the program, as it does at start.
        /// </summary>
        public static void LoadBaseRange()
        {
            using (var reader = File.OpenText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ValidIconImageIndices.xml")))
            {
                GumpPicker.BaseRange = (RangeCollection)new XmlSerializer(typeof(RangeCollection)).Deserialize(reader);
            }
        }

        public static ButtonMacro Macro(string name, int number)
        {
            return new ButtonMacro
            {
                Name = name, Alias = name.Substring(0, 2), Command1 = "[cast " + name, Command2 = "[target",
                KeyName = "F" + number, Description = "Lancia " + name, Position = new Point(50 * number, 80),
                GumpIndex = 2240 + number, HueIndex = 40 + number,
            };
        }

        public static object[] Fields(ButtonMacro macro)
        {
            return new object[] { macro.Name, macro.Alias, macro.Command1, macro.Command2, macro.KeyName,
                macro.Description, macro.Position, macro.GumpIndex, macro.HueIndex };
        }

        /// <summary>
        /// Raises a mouse event on the control as Windows Forms does for the user's mouse.
        /// </summary>
        public static void Mouse(Control control, string method, MouseButtons button, int clicks)
        {
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(control, new object[] { new MouseEventArgs(button, clicks, 10, 10, 0) });
        }

        /// <summary>
        /// What the game client receives while the action runs.
        /// </summary>
        public static string Sent(Action action)
        {
            var output = Console.Out;
            var writer = new StringWriter();
            Console.SetOut(writer);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(output);
            }
            return writer.ToString();
        }
    }
}
