/*
 * Runs a parsed script as an ordered list of commands on a Unity component. LoadScript parses the
 * text, gives each valid command a PreExecute pass and calls OnLoad. Play then starts a coroutine
 * that executes commands from CurrentIndex, waits on each command's ExecutionRoutine, and calls
 * End after the last command. Parser, Expression and Tween are created lazily and shared by all
 * commands, managers are created and cached per type on request, and Clear resets all of this
 * state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace ScriptEngine
{
    public class Engine : MonoBehaviour
    {
        [SerializeField]
        protected CommandSetting commandSetting;

        protected Parser parser;
        protected Expression expression;
        protected Tween tween;

        protected IEnumerator executionRoutine;
        protected List<AbstractCommand> commands;
        /// <summary>
        /// Invoked by End; OnClear removes its listeners.
        /// </summary>
        protected ScriptEndEvent onScriptEnd = new ScriptEndEvent();

        /// <summary>
        /// One instance per manager type, initialized on first request and dropped on Clear.
        /// </summary>
        protected Dictionary<Type, AbstractManager> managers = new Dictionary<Type, AbstractManager>();

        public CommandSetting Setting
        {
            get { return commandSetting; }
        }

        public Parser Parser
        {
            get { return parser ?? (parser = new Parser(this)); }
        }

        public Expression Expression
        {
            get { return expression ?? (expression = new Expression()); }
        }

        public Tween Tween
        {
            get { return tween ?? (tween = new Tween()); }
        }

        public ScriptEndEvent OnScriptEnd
        {
            get { return onScriptEnd; }
        }

        public int CurrentIndex { get; protected set; }
        public bool IsPlaying { get; protected set; }
        public bool IsSkip { get; protected set; }

        public void LoadScript(string script)
        {
            if (IsPlaying)
            {
                Debug.LogError("Engine is playing. Script could not be loaded");
                return;
            }

            commands = Parser.Parse(script);
            PreExecute();
            OnLoad();
        }

        public void Play()
        {
            if (commands == null)
            {
                Debug.LogError("Script is not loaded");
                return;
            }

            // Playback starts from CurrentIndex, which is 0 after loading and is not reset here.
            IsPlaying = true;
            StartCoroutine(Execute());
            OnPlay();
        }

        public void Stop()
        {
            IsPlaying = false;
            if (executionRoutine != null)
            {
                StopCoroutine(executionRoutine);
                executionRoutine = null;
            }
            OnStop();
        }

        /// <summary>
        /// Stores index - 1 because Execute adds 1 after the current command returns; for example,
        /// Jump(3) stores 2, so the next command run is 3. An out-of-range index is logged and
        /// clamped: a negative index becomes 0, and one too large becomes the command count, which
        /// ends the script after the current command.
        /// </summary>
        public void Jump(int index)
        {
            if (index < 0 || index >= commands.Count)
            {
                index = index >= 0 ? commands.Count : 0;
                Debug.LogError("Jump index out of range");
            }

            CurrentIndex = index - 1;
        }

        public void Skip(bool isSkip)
        {
            IsSkip = isSkip;
        }

        public void End()
        {
            if (IsPlaying)
            {
                Stop();
            }
            onScriptEnd.Invoke();
        }

        public void Clear()
        {
            OnClear();
        }

        /// <summary>
        /// Looks up a component of type T on the engine's GameObject and adds one, with a warning,
        /// if it is absent. Initialize runs once, when the manager is first cached.
        /// </summary>
        public T GetManager<T>() where T : AbstractManager
        {
            Type type = typeof (T);
            if (managers.ContainsKey(type))
            {
                return managers[type] as T;
            }

            T manager = GetComponent<T>();
            if (manager == null)
            {
                Debug.LogWarningFormat("Manager that has not been attached to the engine has been called: {0}", type.Name);
                manager = gameObject.AddComponent<T>();
            }
            manager.Initialize(this);
            managers.Add(type, manager);

            return manager;
        }

        public AbstractCommand GetCommand(int index)
        {
            if (commands == null)
            {
                return null;
            }

            if (index < 0 || index >= commands.Count)
            {
                return null;
            }

            return commands[index];
        }

        /// <summary>
        /// During the pass, CurrentIndex equals the index of the command being prepared. It returns
        /// to 0 afterwards so playback starts at the first command.
        /// </summary>
        protected void PreExecute()
        {
            if (commands == null)
            {
                return;
            }

            CurrentIndex = 0;
            while (CurrentIndex < commands.Count)
            {
                AbstractCommand command = commands[CurrentIndex];
                if (!command.IsInvalid)
                {
                    command.PreExecute();
                }
                CurrentIndex += 1;
            }
            CurrentIndex = 0;
        }

        protected IEnumerator Execute()
        {
            // An empty list, or a start index already at the end, exits without calling End.
            while (CurrentIndex < commands.Count)
            {
                AbstractCommand command = commands[CurrentIndex];
                if (!command.IsInvalid)
                {
                    command.Execute();

                    executionRoutine = command.ExecutionRoutine;
                    if (executionRoutine != null)
                    {
                        // As a nested coroutine, this resumes only after the command's routine
                        // completes.
                        yield return StartCoroutine(executionRoutine);
                    }
                }

                // Checked after each command, so a Stop or End called during that command halts
                // the loop without advancing CurrentIndex.
                if (!IsPlaying)
                {
                    break;
                }

                CurrentIndex += 1;
                if (CurrentIndex >= commands.Count)
                {
                    End();
                    break;
                }
            }
        }

        protected virtual void OnLoad()
        {
        }

        protected virtual void OnPlay()
        {
        }

        protected virtual void OnStop()
        {
        }

        /// <summary>
        /// Every cached manager is cleared and forgotten, so the next GetManager call initializes
        /// it again.
        /// </summary>
        protected virtual void OnClear()
        {
            Expression.RemoveAllVariables();
            Tween.StopAll();
            OnScriptEnd.RemoveAllListeners();
            commands = null;
            CurrentIndex = 0;
            IsPlaying = false;
            IsSkip = false;

            foreach (AbstractManager manager in managers.Values)
            {
                manager.Clear();
            }
            managers.Clear();
        }

        private void Update()
        {
            // Tweens advance once per frame through this component's Update.
            Tween.Ticker.Tick();
        }

        public class ScriptEndEvent : UnityEvent
        {
            public ScriptEndEvent()
            {
            }
        }
    }
}
