using System;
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
        protected GameTest() : this(null)
        {
        }

        protected GameTest(string prefsFile)
        {
            foreach (Type type in typeof(GameSettings).Assembly.GetTypes())
            {
                foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsLiteral))
                {
                    f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
                }
                type.TypeInitializer?.Invoke(null, null);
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
