// Stand-in for XNA Framework 3.1: the content manager reads plain files beside the program instead
// of compiled .xnb assets: PNG headers for texture sizes, .spritefont descriptions for font sizes,
// and placeholder text files holding a length for videos and animations.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentLoadException : Exception
    {
        public ContentLoadException(string message)
            : base(message)
        {
        }

        public ContentLoadException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    public class ContentManager : IDisposable
    {
        private readonly Dictionary<string, object> loaded = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The service provider is neither kept nor checked, and there is no RootDirectory: asset
        /// names are looked up from the program's folder. XNA throws ArgumentNullException for a
        /// null provider.
        /// </summary>
        public ContentManager(IServiceProvider serviceProvider)
        {
        }

        /// <summary>
        /// Loads once per manager: the same name gives the same object until Unload.
        /// </summary>
        public T Load<T>(string assetName)
        {
            string key = assetName.Replace('\\', '/');
            object asset;
            if (loaded.TryGetValue(key, out asset) && asset is T)
            {
                return (T)asset;
            }

            string file = FindAsset(assetName, typeof(T));
            if (file == null)
            {
                throw new ContentLoadException("Error loading \"" + assetName + "\". File not found.");
            }

            T result;
            if (typeof(T) == typeof(Texture2D))
            {
                result = (T)(object)LoadTexture(assetName, file);
            }
            else if (typeof(T) == typeof(SpriteFont))
            {
                result = (T)(object)LoadFont(assetName, file);
            }
            else if (typeof(T) == typeof(Video))
            {
                result = (T)(object)new Video(assetName, ReadLength(assetName, file));
            }
            else
            {
                // Any other T is built through its (string, TimeSpan) constructor, public or not,
                // from the placeholder's length, where XNA would run the asset's content reader; a
                // T without that constructor gives ContentLoadException.
                TimeSpan length = ReadLength(assetName, file);
                try
                {
                    result = (T)Activator.CreateInstance(typeof(T), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { assetName, length }, CultureInfo.InvariantCulture);
                }
                catch (MissingMethodException e)
                {
                    throw new ContentLoadException("Error loading \"" + assetName + "\": " + typeof(T).Name + " has no constructor (string, TimeSpan).", e);
                }
            }
            loaded[key] = result;
            return result;
        }

        public void Unload()
        {
            foreach (object asset in loaded.Values)
            {
                IDisposable disposable = asset as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            loaded.Clear();
        }

        public void Dispose()
        {
            Unload();
        }

        /// <summary>
        /// The full path of a file or folder beside the program (AppContext.BaseDirectory), ignoring
        /// case in every segment and taking both `\` and `/`; null when there is none.
        /// </summary>
        internal static string FindBesideProgram(string relativePath)
        {
            string current = AppContext.BaseDirectory;
            foreach (string segment in relativePath.Replace('\\', '/').Split('/', StringSplitOptions.RemoveEmptyEntries))
            {
                current = FindEntry(current, segment);
                if (current == null)
                {
                    return null;
                }
            }
            return current;
        }

        private string FindAsset(string assetName, Type type)
        {
            string path = assetName.Replace('\\', '/');
            int slash = path.LastIndexOf('/');
            string folder = slash < 0 ? AppContext.BaseDirectory : FindBesideProgram(path.Substring(0, slash));
            string name = path.Substring(slash + 1);
            if (folder == null || !Directory.Exists(folder) || name.Length == 0)
            {
                return null;
            }

            string extension = null;
            if (type == typeof(Texture2D))
            {
                extension = ".png";
            }
            else if (type == typeof(SpriteFont))
            {
                extension = ".spritefont";
            }

            // Unlike XNA, which opens name.xnb, the match ignores case and the extension decides
            // the kind: Load<Texture2D>("Sprites\\ship") takes sprites/Ship.png, while a Video or
            // other asset takes the first file in ordinal order named ship or ship.txt whose
            // extension is neither .png nor .spritefont.
            foreach (string file in Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal))
            {
                bool nameMatches = string.Equals(Path.GetFileNameWithoutExtension(file), name, StringComparison.OrdinalIgnoreCase)
                                   || string.Equals(Path.GetFileName(file), name, StringComparison.OrdinalIgnoreCase);
                string fileExtension = Path.GetExtension(file).ToLowerInvariant();
                bool kindMatches = extension != null ? fileExtension == extension : fileExtension != ".png" && fileExtension != ".spritefont";
                if (nameMatches && kindMatches)
                {
                    return file;
                }
            }
            return null;
        }

        private static string FindEntry(string folder, string name)
        {
            string exact = Path.Combine(folder, name);
            if (File.Exists(exact) || Directory.Exists(exact))
            {
                return exact;
            }
            if (!Directory.Exists(folder))
            {
                return null;
            }
            foreach (string entry in Directory.GetFileSystemEntries(folder).OrderBy(e => e, StringComparer.Ordinal))
            {
                if (string.Equals(Path.GetFileName(entry), name, StringComparison.OrdinalIgnoreCase))
                {
                    return entry;
                }
            }
            return null;
        }

        /// <summary>
        /// Width and height are the two big-endian numbers of the PNG IHDR chunk.
        /// </summary>
        private static Texture2D LoadTexture(string assetName, string file)
        {
            byte[] header = new byte[24];
            int read;
            using (FileStream stream = File.OpenRead(file))
            {
                read = stream.Read(header, 0, header.Length);
            }
            byte[] signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
            if (read < 24 || !header.Take(8).SequenceEqual(signature) || header[12] != 'I' || header[13] != 'H' || header[14] != 'D' || header[15] != 'R')
            {
                throw new ContentLoadException("Error loading \"" + assetName + "\": " + file + " is not a PNG file.");
            }
            int width = (header[16] << 24) | (header[17] << 16) | (header[18] << 8) | header[19];
            int height = (header[20] << 24) | (header[21] << 16) | (header[22] << 8) | header[23];
            return new Texture2D(assetName, width, height);
        }

        /// <summary>
        /// Reads Size and Spacing from the XNA FontDescription XML.
        /// </summary>
        private static SpriteFont LoadFont(string assetName, string file)
        {
            try
            {
                XDocument document = XDocument.Load(file);
                XElement size = document.Descendants().FirstOrDefault(e => e.Name.LocalName == "Size");
                XElement spacing = document.Descendants().FirstOrDefault(e => e.Name.LocalName == "Spacing");
                if (size == null)
                {
                    throw new ContentLoadException("Error loading \"" + assetName + "\": the font description has no Size.");
                }
                float spacingValue = spacing == null ? 0 : float.Parse(spacing.Value.Trim(), CultureInfo.InvariantCulture);
                return new SpriteFont(assetName, float.Parse(size.Value.Trim(), CultureInfo.InvariantCulture), spacingValue);
            }
            catch (Exception e) when (e is System.Xml.XmlException || e is FormatException)
            {
                throw new ContentLoadException("Error loading \"" + assetName + "\": " + e.Message, e);
            }
        }

        /// <summary>
        /// A placeholder file holds one TimeSpan, e.g. 00:00:03; blank lines and lines starting
        /// with `;` or `#` are skipped.
        /// </summary>
        private static TimeSpan ReadLength(string assetName, string file)
        {
            string text = File.ReadAllLines(file).Select(l => l.Trim()).FirstOrDefault(l => l.Length > 0 && !l.StartsWith(";") && !l.StartsWith("#")) ?? "";
            TimeSpan length;
            if (!TimeSpan.TryParse(text, CultureInfo.InvariantCulture, out length))
            {
                throw new ContentLoadException("Error loading \"" + assetName + "\": " + file + " does not hold a length such as 00:00:03.");
            }
            return length;
        }
    }
}
