// Stand-in of the Unity engine: assets, resources, JSON serialization, downloads, rendering parts and the application.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// A data asset that lives outside the scene.
    /// </summary>
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            return (ScriptableObject)Activator.CreateInstance(type);
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; private set; }
    }

    /// <summary>
    /// Art: the stand-in keeps blank placeholders that carry only a name.
    /// </summary>
    public class Texture2D : Object
    {
    }

    public class Sprite : Object
    {
        public Texture2D texture;
    }

    public class AudioClip : Object
    {
    }

    public class Avatar : Object
    {
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        /// <summary>
        /// Every shader is in the build: the one of that name.
        /// </summary>
        public static Shader Find(string name)
        {
            if (!shaders.ContainsKey(name))
            {
                shaders[name] = new Shader { name = name };
            }
            return shaders[name];
        }
    }

    public class Material : Object
    {
        public Shader shader;

        public Material(Shader shader)
        {
            this.shader = shader;
        }
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
    }

    public class ParticleSystem : Component
    {
        public bool isStopped { get; private set; }

        public void Play()
        {
            isStopped = false;
        }

        public void Stop(bool withChildren)
        {
            isStopped = true;
            foreach (Transform child in withChildren ? transform.children : new List<Transform>())
            {
                ParticleSystem system = child.GetComponent<ParticleSystem>();
                if (system != null)
                {
                    system.Stop(true);
                }
            }
        }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public bool GetBool(string name)
        {
            return bools.ContainsKey(name) && bools[name];
        }
    }

    /// <summary>
    /// Assets are files under Resources/ in the program's folder: path.json an asset of the asked type,
    /// path.txt a TextAsset. Each path is loaded once.
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        private static Object Load(string path, Type type)
        {
            Object asset;
            if (!loaded.TryGetValue(path, out asset))
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
                if (File.Exists(file + ".json"))
                {
                    asset = JsonUtility.AssetFromJson(File.ReadAllText(file + ".json"), type);
                }
                else if (File.Exists(file + ".txt"))
                {
                    asset = new TextAsset(File.ReadAllText(file + ".txt"));
                }
                if (asset != null)
                {
                    asset.name = Path.GetFileName(path);
                    loaded[path] = asset;
                }
            }
            return asset;
        }

        internal static void Forget()
        {
            loaded.Clear();
        }
    }

    /// <summary>
    /// The engine's JSON: public and [SerializeField] fields, enums by name, data assets as objects and art
    /// as names.
    /// </summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            Converters = { new StringEnumConverter(), new DataAssetConverter(), new ArtConverter() }
        };

        public static string ToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj, settings);
        }

        public static T FromJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, settings);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            JsonConvert.PopulateObject(json, objectToOverwrite, settings);
        }

        /// <summary>
        /// A new asset of the type, populated from the JSON.
        /// </summary>
        internal static Object AssetFromJson(string json, Type type)
        {
            var asset = (Object)Activator.CreateInstance(type);
            FromJsonOverwrite(json, asset);
            return asset;
        }

        private class FieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var members = new List<MemberInfo>();
                for (Type type = objectType; type != null && type != typeof(object) && type != typeof(Object); type = type.BaseType)
                {
                    members.AddRange(type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField)))));
                }
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = true;
                property.Writable = true;
                return property;
            }
        }

        /// <summary>
        /// A data asset field takes an object: a new instance populated from it.
        /// </summary>
        private class DataAssetConverter : JsonConverter
        {
            public override bool CanWrite
            {
                get
                {
                    return false;
                }
            }

            public override bool CanConvert(Type objectType)
            {
                return typeof(ScriptableObject).IsAssignableFrom(objectType);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.Null)
                {
                    return null;
                }
                ScriptableObject asset = ScriptableObject.CreateInstance(objectType);
                serializer.Populate(reader, asset);
                return asset;
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// An art field takes a name, and gets a blank placeholder of that name.
        /// </summary>
        private class ArtConverter : JsonConverter
        {
            private static readonly Type[] artTypes = { typeof(GameObject), typeof(Sprite), typeof(Texture2D), typeof(AudioClip), typeof(Avatar) };

            public override bool CanConvert(Type objectType)
            {
                return artTypes.Contains(objectType);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                var name = (string)reader.Value;
                if (name == null)
                {
                    return null;
                }
                if (objectType == typeof(GameObject))
                {
                    return new GameObject(name, false);
                }
                var art = (Object)Activator.CreateInstance(objectType);
                art.name = name;
                if (art is Sprite)
                {
                    ((Sprite)art).texture = new Texture2D { name = name };
                }
                return art;
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                writer.WriteValue(((Object)value).name);
            }
        }
    }

    /// <summary>
    /// A downloaded bundle: here the JSON of one asset.
    /// </summary>
    public class AssetBundle : Object
    {
        private readonly string json;

        internal AssetBundle(string json)
        {
            this.json = json;
        }

        public T[] LoadAllAssets<T>() where T : Object
        {
            return new T[] { (T)JsonUtility.AssetFromJson(json, typeof(T)) };
        }
    }

    /// <summary>
    /// A download: a file:// URL is read from disk, an http(s):// one fetched; a coroutine waits while it runs.
    /// </summary>
    public class WWW : CustomYieldInstruction
    {
        private static readonly HttpClient client = new HttpClient();
        private Task<string> download;
        private string body;
        private string failure;

        public WWW(string url)
        {
            var uri = new Uri(url);
            if (uri.IsFile)
            {
                try
                {
                    body = File.ReadAllText(uri.LocalPath);
                }
                catch (Exception exception)
                {
                    failure = exception.Message;
                }
            }
            else
            {
                download = client.GetStringAsync(uri);
            }
        }

        public override bool keepWaiting
        {
            get
            {
                return download != null && !download.IsCompleted;
            }
        }

        public string error
        {
            get
            {
                Finish();
                return failure;
            }
        }

        public string text
        {
            get
            {
                Finish();
                return body;
            }
        }

        public AssetBundle assetBundle
        {
            get
            {
                return text == null ? null : new AssetBundle(text);
            }
        }

        private void Finish()
        {
            if (download != null && download.IsCompleted)
            {
                if (download.IsFaulted)
                {
                    failure = download.Exception.InnerException.Message;
                }
                else
                {
                    body = download.Result;
                }
                download = null;
            }
        }
    }

    public static class Application
    {
        /// <summary>
        /// The folder named by PERSISTENT_DATA_PATH, else PersistentData in the working directory.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                path = string.IsNullOrEmpty(path) ? Path.Combine(Directory.GetCurrentDirectory(), "PersistentData") : path;
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// Ends the run: behaviours get OnApplicationQuit, every object is destroyed and loaded assets are
        /// forgotten.
        /// </summary>
        public static void Quit()
        {
            Engine.Quit();
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }

        public string fileName { get; set; }
    }

    /// <summary>
    /// AddComponent adds the required component first.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type requiredComponent;

        public RequireComponent(Type requiredComponent)
        {
            this.requiredComponent = requiredComponent;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    /// <summary>
    /// Loads a scene at the end of the frame: every root object not kept is destroyed.
    /// </summary>
    public static class SceneManager
    {
        internal static string activeSceneName = string.Empty;

        public static void LoadScene(string sceneName)
        {
            Engine.sceneToLoad = sceneName;
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = activeSceneName };
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public bool interactable = true;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.MonoBehaviour
    {
        public string text;
    }
}
