using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Evvivia.Util
{
    /// <summary>
    /// Times a block of the framework: using (Profiler.StartWithToken()) { ... } logs how long the
    /// calling member took when the block ends.
    /// </summary>
    public static class Profiler
    {
        static readonly string Tag = "Evvivia/Profiler";

        public static Token StartWithToken([CallerMemberName] string name = "")
        {
            return new Token(name);
        }

        public struct Token : IDisposable
        {
            readonly string _name;
            readonly Stopwatch _watch;

            internal Token(string name)
            {
                _name = name;
                _watch = Stopwatch.StartNew();
            }

            public void Dispose()
            {
                if (_watch == null)
                    return;
                _watch.Stop();
                EvviviaManager.Logger.LogFormat(Tag, "{0}: {1}ms", _name, _watch.ElapsedMilliseconds);
            }
        }
    }
}
