/*
 * Connects an Android activity's lifecycle callbacks to C# subscribers. On first use of the class,
 * the static constructor builds one Dispatcher and registers it with the current Unity activity
 * through setListener, but only if that activity is an instance of the expected Java activity
 * class. Handlers attach through the seven events, which combine them into private static delegate
 * fields. When Java calls the listener, Dispatcher matches the method name and invokes the
 * matching field, so every subscriber of that event runs in the order it was added.
 */
using UnityEngine;
using CAB.Bridge;
using CAB.DTO;
using System.Runtime.CompilerServices;

namespace CAB {
    public static class AndroidHandler {
        /// <summary>
        /// Invoked by <c>onStart<c/>.
        /// </summary>
        public delegate void OnStart();

        /// <summary>
        /// Invoked by <c>onRestart<c/>.
        /// </summary>
        public delegate void OnRestart();

        /// <summary>
        /// Invoked by <c>onResume<c/>.
        /// </summary>
        public delegate void OnResume();

        /// <summary>
        /// Invoked by <c>onPause<c/>.
        /// </summary>
        public delegate void OnPause();

        /// <summary>
        /// Invoked by <c>onStop<c/>.
        /// </summary>
        public delegate void OnStop();

        /// <summary>
        /// Invoked by <c>onActivityResult<c/>.
        /// </summary>
        public delegate void OnActivityResult(int requestCode, int resultCode, AndroidJavaObject data);

        /// <summary>
        /// Invoked by <c>onLowMemory<c/>.
        /// </summary>
        public delegate void OnLowMemory();

        private static Dispatcher dispatcher = null;

        /// <summary>
        /// On start handlers.
        /// </summary>
        public static event OnStart OnStartHandlers {
            // Synchronized on a static accessor locks on the AndroidHandler type, so concurrent
            // add and remove calls on any of the seven events cannot interleave and drop a
            // combined delegate.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { start += value; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { start -= value; }
        }

        /// <summary>
        /// On restart handlers.
        /// </summary>
        public static event OnRestart OnRestartHandlers {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { restart += value; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { restart -= value; }
        }

        /// <summary>
        /// On resume handlers.
        /// </summary>
        public static event OnResume OnResumeHandlers {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { resume += value; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { resume -= value; }
        }

        /// <summary>
        /// On pause handlers.
        /// </summary>
        public static event OnPause OnPauseHandlers {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { pause += value; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { pause -= value; }
        }

        /// <summary>
        /// On stop handlers.
        /// </summary>
        public static event OnStop OnStopHandlers {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { stop += value; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { stop -= value; }
        }

        /// <summary>
        /// On activity result handlers.
        /// </summary>
        public static event OnActivityResult OnActivityResultHandlers {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { activityResult += value; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { activityResult -= value; }
        }

        /// <summary>
        /// On low memory handlers.
        /// </summary>
        public static event OnLowMemory OnLowMemoryHandlers {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { lowMem += value; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { lowMem -= value; }
        }

        /// <summary>
        /// Static field initializers run before this body, so the delegate fields below already
        /// hold their empty lambdas when the listener is registered, and a callback arriving at
        /// once finds no null field.
        /// </summary>
        static AndroidHandler() {
            dispatcher = new Dispatcher();
            InitListener();
        }

        /// <summary>
        /// Each call passes the same dispatcher instance to whichever activity is current at that
        /// moment.
        /// </summary>
        public static void InitListener() {
            // The three Java references are disposed when the block ends, but the dispatcher is
            // not, since it is passed to Java as the listener.
            using(var up = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (var cab = new AndroidJavaClass("jp.co.cyberagent.base.unity.CabUnityActivity"))
            using (var activity = up.GetStatic<AndroidJavaObject>("currentActivity")) {
                // For any other activity class no listener is set, and none of the events fire
                // unless a later InitListener call finds a matching activity.
                if(!AndroidJNI.IsInstanceOf( activity.GetRawObject(), cab.GetRawClass())) {
                    Debug.LogWarning("Current activity is not CAB original");
                    return;
                }

                activity.Call("setListener", dispatcher);
            }
        }

        /// <summary>
        /// Each field starts as an empty lambda that outside code cannot remove, so removing every
        /// subscriber leaves that lambda and Dispatcher can invoke the field without a null check.
        /// </summary>
        private static OnStart start = () => {};
        private static OnRestart restart = () => {};
        private static OnResume resume = () => {};
        private static OnPause pause = () => {};
        private static OnStop stop = () => {};
        private static OnActivityResult activityResult = (a, b, c) => {};
        private static OnLowMemory lowMem = () => {};

        /// <summary>
        /// Each lifecycle case returns null, which serves as the result of the void Java listener
        /// method.
        /// </summary>
        private class Dispatcher : AndroidJavaProxy {
            public Dispatcher() : base("jp.co.cyberagent.base.unity.CabUnityActivity$Listener") {}

            public override AndroidJavaObject Invoke(string methodName, AndroidJavaObject[] javaArgs) {
                switch (methodName) {
                case "onStart": {
                    AndroidHandler.start();
                    return null;
                }
                case "onRestart": {
                    AndroidHandler.restart();
                    return null;
                }
                case "onResume": {
                    AndroidHandler.resume();
                    return null;
                }
                case "onPause": {
                    AndroidHandler.pause();
                    return null;
                }
                case "onStop": {
                    AndroidHandler.stop();
                    return null;
                }
                case "onLowMemory": {
                    AndroidHandler.lowMem();
                    return null;
                }
                // onActivityResult and unknown names fall through to base.Invoke, which in Unity's
                // AndroidJavaProxy searches this proxy by reflection for a method of that name;
                // this is the route to onActivityResult below.
                default:
                    break;
                }

                return base.Invoke(methodName, javaArgs);
            }

            /// <summary>
            /// Passes the request code, result code and data object unchanged to every subscriber
            /// of OnActivityResultHandlers.
            /// </summary>
            private void onActivityResult(int requestCode, int resultCode, AndroidJavaObject data) {
                AndroidHandler.activityResult(requestCode, resultCode, data);
            }
        }
    }
}
