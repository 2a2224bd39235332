using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Play;
using UnityEngine;
using Xunit;

// The engine stand-in is one per process: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts the game fresh for each test: the engine reset, PlayerPrefs empty, the game's statics
    /// back to their first values, and the Home scene loaded through play.
    /// </summary>
    public abstract class GameTest
    {
        /// <summary>The game's static fields as they were before any test ran.</summary>
        static readonly List<(FieldInfo, object)> firstValues = typeof(GameSettings).Assembly.GetTypes()
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            .Where(f => !f.IsLiteral && !f.IsInitOnly && !f.FieldType.ContainsGenericParameters)
            .Select(f => (f, f.GetValue(null))).ToList();

        protected GameTest() : this(null)
        {
        }

        protected GameTest(string prefsFile)
        {
            foreach ((FieldInfo field, object value) in firstValues)
            {
                field.SetValue(null, value);
            }
            Engine.echo = false;
            Scenes.Start("Home", prefsFile);
        }

        protected static void Run(params string[] lines)
        {
            foreach (string line in lines)
            {
                Commands.Run(line);
            }
        }

        protected static int Count(string text)
        {
            return Engine.log.Count(l => l.Contains(text));
        }

        protected static T Find<T>(string name = null) where T : Component
        {
            return UnityEngine.Object.FindObjectsOfType<T>().First(c => name == null || c.name == name);
        }

        protected static bool Shown(string name)
        {
            return GameObject.FindObjectsOfType<Transform>().Any(t => t.name == name);
        }
    }
}
