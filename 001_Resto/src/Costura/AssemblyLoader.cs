/*
 * Serves assemblies that the runtime cannot find by loading them from deflate-compressed manifest
 * resources embedded in this assembly. Attach hooks ResolveAssembly into the AppDomain's
 * AssemblyResolve event once. Each request first checks a cache of names already known to be
 * absent, then the assemblies already loaded in the domain, and then the resource tables filled by
 * the static constructor. When a matching symbol resource exists, the symbols are loaded as well.
 * Names that match no resource are cached, so a repeat request for them returns null at once.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Threading;

namespace Costura
{
    internal static class AssemblyLoader
    {
        /// <summary>
        /// AssemblyResolve can fire on several threads at once, so every read and write of
        /// nullCache takes this lock; it is not held while loading.
        /// </summary>
        private static object nullCacheLock = new object();
        /// <summary>
        /// Keyed by the full requested display name, so differing version strings are separate
        /// entries; only the presence of a key is checked.
        /// </summary>
        private static Dictionary<string, bool> nullCache = new Dictionary<string, bool>();

        /// <summary>
        /// Maps the lowercase simple name, prefixed with the culture name for satellite assemblies,
        /// to its manifest resource name; symbolNames does the same for debug symbols.
        /// </summary>
        private static Dictionary<string, string> assemblyNames = new Dictionary<string, string>();
        private static Dictionary<string, string> symbolNames = new Dictionary<string, string>();

        /// <summary>
        /// Only the "costura" entry has a symbol resource, so every other assembly is loaded
        /// without symbols.
        /// </summary>
        static AssemblyLoader()
        {
            assemblyNames.Add("costura", "costura.costura.dll.compressed");
            symbolNames.Add("costura", "costura.costura.pdb.compressed");
            assemblyNames.Add("fluentscheduler", "costura.fluentscheduler.dll.compressed");
            assemblyNames.Add("system.diagnostics.diagnosticsource", "costura.system.diagnostics.diagnosticsource.dll.compressed");
            assemblyNames.Add("system.drawing.common", "costura.system.drawing.common.dll.compressed");
            assemblyNames.Add("system.reactive", "costura.system.reactive.dll.compressed");
            assemblyNames.Add("system.runtime.compilerservices.unsafe", "costura.system.runtime.compilerservices.unsafe.dll.compressed");
            assemblyNames.Add("system.threading.tasks.extensions", "costura.system.threading.tasks.extensions.dll.compressed");
            assemblyNames.Add("system.valuetuple", "costura.system.valuetuple.dll.compressed");
        }

        /// <summary>
        /// Lets ReadExistingAssembly compare names whose culture is missing without dereferencing
        /// null.
        /// </summary>
        private static string CultureToString(CultureInfo culture)
        {
            if (culture == null)
            {
                return "";
            }

            return culture.Name;
        }

        /// <summary>
        /// Scans every assembly already in the domain and matches only simple name and culture,
        /// case-insensitively, so a request naming a different version or key still gets the loaded
        /// copy.
        /// </summary>
        private static Assembly ReadExistingAssembly(AssemblyName name)
        {
            var currentDomain = AppDomain.CurrentDomain;
            var assemblies = currentDomain.GetAssemblies();

            foreach (var assembly in assemblies)
            {
                var assemblyName = assembly.GetName();

                if (String.Equals(assemblyName.Name, name.Name, StringComparison.InvariantCultureIgnoreCase) && String.Equals(CultureToString(assemblyName.CultureInfo), CultureToString(name.CultureInfo), StringComparison.InvariantCultureIgnoreCase))
                {
                    return assembly;
                }
            }

            return null;
        }

        /// <summary>
        /// Copies in 81920-byte chunks until Read returns 0, which marks end of stream.
        /// </summary>
        private static void CopyTo(Stream source, Stream destination)
        {
            var buffer = new byte[81920];
            int read;

            while ((read = source.Read(buffer, 0, buffer.Length)) != 0)
            {
                destination.Write(buffer, 0, read);
            }
        }

        /// <summary>
        /// A name ending in ".compressed" is inflated completely into a MemoryStream, which gives
        /// the caller a stream with a known Length for ReadStream. The using blocks dispose the
        /// resource and deflate streams but not the returned copy.
        /// </summary>
        private static Stream LoadStream(string fullName)
        {
            var thisAssembly = Assembly.GetExecutingAssembly();

            if (fullName.EndsWith(".compressed"))
            {
                using (var compressedStream = thisAssembly.GetManifestResourceStream(fullName))
                using (var deflateStream = new DeflateStream(compressedStream, CompressionMode.Decompress))
                {
                    var memStream = new MemoryStream();

                    CopyTo(deflateStream, memStream);
                    // Rewinds after the copy; without this the caller would start reading at the
                    // end and get no bytes.
                    memStream.Position = 0;
                    return memStream;
                }
            }
            // Names without the suffix return the raw resource stream, which the caller disposes.
            return thisAssembly.GetManifestResourceStream(fullName);
        }

        /// <summary>
        /// Returns null when the name has no table entry, which callers read as "not embedded".
        /// </summary>
        private static Stream LoadStream(Dictionary<string, string> resourceNames, string name)
        {
            if (resourceNames.TryGetValue(name, out var resourceName))
            {
                return LoadStream(resourceName);
            }

            return null;
        }

        /// <summary>
        /// Sizes the buffer from Length, so the stream must support seeking.
        /// </summary>
        private static byte[] ReadStream(Stream stream)
        {
            var buffer = new byte[stream.Length];
            stream.Read(buffer, 0, buffer.Length);

            return buffer;
        }

        private static Assembly ReadFromEmbeddedResources(Dictionary<string, string> assemblyNames, Dictionary<string, string> symbolNames, AssemblyName requestedAssemblyName)
        {
            // Example: a neutral-culture request for "System.Reactive" becomes "system.reactive",
            // which maps to "costura.system.reactive.dll.compressed"; a culture "de" request would
            // look up "de.system.reactive".
            var requestedName = requestedAssemblyName.Name.ToLowerInvariant();
            if (requestedAssemblyName.CultureInfo != null && !String.IsNullOrEmpty(requestedAssemblyName.CultureInfo.Name))
            {
                requestedName = requestedAssemblyName.CultureInfo.Name + "." + requestedName;
            }
            byte[] assemblyBytes;
            using (var stream = LoadStream(assemblyNames, requestedName))
            {
                if (stream == null)
                {
                    return null;
                }

                assemblyBytes = ReadStream(stream);
            }

            // Symbols are optional; without a symbol resource the plain Assembly.Load below is
            // used.
            using (var stream = LoadStream(symbolNames, requestedName))
            {
                if (stream != null)
                {
                    var symbolBytes = ReadStream(stream);

                    return Assembly.Load(assemblyBytes, symbolBytes);
                }
            }
            return Assembly.Load(assemblyBytes);
        }

        public static Assembly ResolveAssembly(object sender, ResolveEventArgs e)
        {
            lock (nullCacheLock)
            {
                if (nullCache.ContainsKey(e.Name))
                {
                    return null;
                }
            }

            var requestedAssemblyName = new AssemblyName(e.Name);

            var existingAssembly = ReadExistingAssembly(requestedAssemblyName);
            if (existingAssembly != null)
            {
                return existingAssembly;
            }

            var assembly = ReadFromEmbeddedResources(assemblyNames, symbolNames, requestedAssemblyName);
            // Only misses are cached; a hit is found next time by ReadExistingAssembly, because
            // the load added it to the domain.
            if (assembly == null)
            {
                lock (nullCacheLock)
                {
                    nullCache[e.Name] = true;
                }

                // A retargetable name is still cached as missing but then falls back to a normal
                // load by name.
                if ((requestedAssemblyName.Flags & AssemblyNameFlags.Retargetable) != 0)
                {
                    assembly = Assembly.Load(requestedAssemblyName);
                }
            }

            return assembly;
        }

        static int isAttached;
        public static void Attach()
        {
            // Exchange sets the flag and returns the old value atomically, so repeated or
            // concurrent calls add the handler only once.
            if (Interlocked.Exchange(ref isAttached, 1) == 1)
            {
                return;
            }

            var currentDomain = AppDomain.CurrentDomain;

            currentDomain.AssemblyResolve += ResolveAssembly;
        }
    }
}
