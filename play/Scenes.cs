/*
 * Builds each scene from code when the engine loads it by name. Start resets the engine, points
 * PlayerPrefs at a file and installs Builder as the engine's name-to-builder lookup before loading
 * the first scene. Builder maps the fixed names, and "Scene 1" to "Scene 50", to the builders in
 * this partial class. The helpers create named objects and components, fill serialized fields by
 * reflection, and turn objects into hidden panels or prefab assets, which the mode builders then
 * compose.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Play
{
    /// <summary>
    /// What each scene file would hold: only the objects and fields that the scripts read, with
    /// blank placeholder art. Each builder runs inside Engine.LoadNow.
    /// </summary>
    public static partial class Scenes
    {
        /// <summary>Starts the engine at a scene; prefsFile keeps PlayerPrefs between runs (null: none).</summary>
        public static void Start(string scene, string prefsFile)
        {
            Engine.Reset();
            PlayerPrefs.Use(prefsFile);
            // The builder has to be installed before LoadNow, which builds the scene through
            // Engine.sceneBuilder.
            Engine.sceneBuilder = Builder;
            Engine.LoadNow(scene);
            // One frame runs before any command is read.
            Engine.Frame();
        }

        static Action Builder(string name)
        {
            switch (name)
            {
                case "Home":
                    return Home;
                case "M2_Level":
                    return Mode2;
                case "M3_Level":
                    return Mode3;
                case "Paint":
                    return Paint;
            }
            // Names outside 1 to 50, or with no number after "Scene ", fall through to null, as
            // "Scene 51" and "Scene x" do.
            if (name.StartsWith("Scene ") && int.TryParse(name.Substring(6), out int level) && level >= 1 && level <= 50)
            {
                // The lambda captures level, so the returned builder knows which level to build.
                return () => Mode1(level);
            }
            return null;
        }

        #region Helpers
        static GameObject Obj(string name, Transform parent, Vector3 position = default)
        {
            GameObject go = new GameObject(name);
            // Passing false keeps the given position local to the parent; the default position
            // puts the object at the parent's origin, or the world origin when parent is null.
            go.transform.SetParent(parent, false);
            go.transform.localPosition = position;
            return go;
        }

        static T Add<T>(string name, Transform parent) where T : Component, new()
        {
            return Obj(name, parent).AddComponent<T>();
        }

        static Sprite Art(string name)
        {
            return new Sprite { name = name };
        }

        /// <summary>Sets a field by name, serialized private ones included, as the scene file does.</summary>
        static void Set(object target, string field, object value)
        {
            // The field must exist on target's runtime type; otherwise GetField returns null and
            // SetValue throws NullReferenceException.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }

        static void Camera(Vector3 position)
        {
            GameObject camera = Obj("Main Camera", null, position);
            // Every scene that calls this also gets its own EventSystem next to the camera.
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            Add<EventSystem>("EventSystem", null);
        }

        /// <summary>The panel with the music, sound and vibration switches, hidden.</summary>
        static GameObject SettingsMenu(Transform parent)
        {
            GameObject menu = Obj("settingsMenu", parent);
            menu.AddComponent<anim_Popup>();
            Switch<MusicState>("Music", menu.transform);
            Switch<SoundState>("Sound", menu.transform);
            Switch<VibrateState>("Vibrate", menu.transform);
            menu.SetActive(false);
            return menu;
        }

        static void Switch<T>(string name, Transform parent) where T : MonoBehaviour, new()
        {
            GameObject go = Obj(name, parent);
            go.AddComponent<Image>();
            T state = go.AddComponent<T>();
            // Sprite names come from the lowercased switch name, so "Music" gets "music_on" and
            // "music_off".
            Set(state, "sprite_On", Art(name.ToLowerInvariant() + "_on"));
            Set(state, "sprite_Off", Art(name.ToLowerInvariant() + "_off"));
        }
        static Image Img(string name, Transform parent, string sprite = null)
        {
            Image image = Add<Image>(name, parent);
            // With no sprite name the image has no sprite, as for the border in Holder.
            image.sprite = sprite == null ? null : Art(sprite);
            return image;
        }

        static GameObject Hidden(GameObject go)
        {
            go.SetActive(false);
            return go;
        }

        static GameObject Popup(string name, Transform parent)
        {
            GameObject panel = Obj(name, parent);
            panel.AddComponent<anim_Popup>();
            // The popup gets anim_Popup before it is hidden, so it starts inactive with its
            // animator attached.
            return Hidden(panel);
        }

        /// <summary>The bar, hidden until the round starts, full; its first child is the fill.</summary>
        static Slider Bar(Transform parent, Rect rect = default)
        {
            Slider slider = Add<Slider>("slider", parent);
            // A value of 1 is full; the fill's rect stays an empty Rect when the caller passes
            // none, as Mode1 does.
            slider.value = 1;
            Img("Fill", slider.transform).screenRect = rect;
            Hidden(slider.gameObject);
            return slider;
        }

        static Image[] Stars(Transform parent)
        {
            // All three start with the grey sprite, in the order star1, star2, star3.
            return new[] { Img("star1", parent, "star_grey"), Img("star2", parent, "star_grey"), Img("star3", parent, "star_grey") };
        }

        /// <summary>The level picker, hidden, with its two pages.</summary>
        static GameObject LevelPanel(Transform parent, out Transform page1, out Transform page2)
        {
            GameObject panel = Obj("levelPanel", parent);
            page1 = Obj("setPanel_1", panel.transform).transform;
            page2 = Obj("setPanel_2", panel.transform).transform;
            return Hidden(panel);
        }

        /// <summary>The prefab of one level's button in the picker.</summary>
        static GameObject Holder<T>() where T : MonoBehaviour, new()
        {
            GameObject go = Obj("holder", null);
            T holder = go.AddComponent<T>();
            // Each name must match a field of T exactly, private serialized ones included, because
            // Set looks fields up by name.
            Set(holder, "levelIDText", Add<Text>("levelIDText", go.transform));
            Set(holder, "unlocked", Obj("unlocked", go.transform));
            Set(holder, "locked", Obj("locked", go.transform));
            Set(holder, "star", Stars(go.transform));
            Set(holder, "border", Img("border", go.transform));
            Set(holder, "currentLevel", Art("current_level"));
            Set(holder, "otherLevel", Art("other_level"));
            // The built object is passed to Engine.Asset, and what comes back is returned as the
            // prefab.
            return Engine.Asset(go);
        }

        static GameObject Particle(string name, Transform parent, bool playOnAwake)
        {
            GameObject go = Obj(name, parent);
            go.AddComponent<ParticleSystem>().playOnAwake = playOnAwake;
            return go;
        }
        #endregion

        static void Home()
        {
            Camera(new Vector3(0, 1, -10));
            GameObject audio = Obj("Com_Audio", null);
            Com_Audio com = audio.AddComponent<Com_Audio>();
            com.as_audShot = Add<AudioSource>("AudShot", audio.transform);
            com.as_bg = Add<AudioSource>("Bg", audio.transform);
            com.as_bg.clip = new AudioClip { name = "bgm" };
            com.as_water = Add<AudioSource>("Water", audio.transform);
            com.as_water.clip = new AudioClip { name = "water" };
            // Every public instance AudioClip field of Com_Audio gets a placeholder clip; static
            // fields are skipped.
            foreach (FieldInfo clip in typeof(Com_Audio).GetFields())
            {
                if (clip.FieldType == typeof(AudioClip) && !clip.IsStatic)
                {
                    // The clip name drops the field name's first three characters and any trailing
                    // underscores, so a field "ac_Shot_" gives "Shot"; a field name shorter than
                    // three characters makes Substring throw.
                    clip.SetValue(com, new AudioClip { name = clip.Name.Substring(3).TrimEnd('_') });
                }
            }
            // The back-key state starts at Home for this scene.
            Add<GameSettings>("GameSettings", null).escapeType = EscapeType.Home;
            HomeSettings home = Add<HomeSettings>("Canvas", null);
            home.SettingBtn = Obj("SettingBtn", home.transform);
            home.SettingBtn.AddComponent<Image>().sprite = Art("setting");
            home.settingsMenu = SettingsMenu(home.transform);
        }
    }
}
