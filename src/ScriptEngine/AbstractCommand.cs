/*
 * Script commands get their parameters by reflection. Initialize stores the engine, then each
 * public field or property tagged with a ParameterAttribute, or a Required/Optional subclass of
 * it, receives a new parameter object filled from the parsed name/data pairs whose key matches.
 * Every such parameter is also collected in Parameters. A required parameter with no data marks
 * the command invalid, and Engine then skips it in both PreExecute and Execute. Subclasses
 * override PreExecute for the load-time pass and Execute for playback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace ScriptEngine
{
    public abstract class AbstractCommand
    {
        protected AbstractCommand()
        {
        }

        public List<AbstractParameter> Parameters { get; protected set; }
        public Engine Engine { get; protected set; }
        /// <summary>
        /// Set by AddParameter when a required parameter gets no data; nothing in this class clears
        /// it.
        /// </summary>
        public bool IsInvalid { get; protected set; }
        /// <summary>
        /// Engine reads this right after Execute. When it is non-null the engine runs it as a
        /// coroutine and waits for it before moving to the next command.
        /// </summary>
        public IEnumerator ExecutionRoutine { get; protected set; }

        /// <summary>
        /// Engine must be assigned first because AddParameter reads Engine.Expression to initialize
        /// each parameter.
        /// </summary>
        public void Initialize(Engine engine, List<KeyValuePair<string, ParameterData>> dataList)
        {
            Engine = engine;
            InitializeParameters(dataList);
        }

        /// <summary>
        /// GetMembers with no binding flags returns only public members, so a tagged private field
        /// is ignored. The lookup also matches RequiredParameterAttribute and
        /// OptionalParameterAttribute because both derive from ParameterAttribute.
        /// </summary>
        private void InitializeParameters(List<KeyValuePair<string, ParameterData>> dataList)
        {
            Parameters = new List<AbstractParameter>();
            Array.ForEach(
                GetType().GetMembers(),
                member =>
                {
                    ParameterAttribute attr = Attribute.GetCustomAttribute(member, typeof (ParameterAttribute)) as ParameterAttribute;
                    if (attr == null)
                    {
                        return;
                    }

                    switch (member.MemberType)
                    {
                        case MemberTypes.Property:
                            PropertyInfo pi = member as PropertyInfo;
                            // An empty attribute Name falls back to the member name, so a field
                            // Speed matches script keys such as "speed" or "SPEED".
                            string pName = string.IsNullOrEmpty(attr.Name) ? pi.Name : attr.Name;
                            AbstractParameter pValue = AddParameter(pi.PropertyType, attr.Required, pName, dataList);
                            // A read-only property still gets a parameter added to Parameters and
                            // checked for being required; only the assignment is skipped.
                            if (pi.CanWrite)
                            {
                                pi.SetValue(this, pValue, null);
                            }
                            break;
                        case MemberTypes.Field:
                            FieldInfo fi = member as FieldInfo;
                            string fName = string.IsNullOrEmpty(attr.Name) ? fi.Name : attr.Name;
                            AbstractParameter fValue = AddParameter(fi.FieldType, attr.Required, fName, dataList);
                            fi.SetValue(this, fValue);
                            break;
                    }
                }
            );
        }

        /// <summary>
        /// The member type must derive from AbstractParameter and have a public parameterless
        /// constructor, otherwise the as-cast yields null and Initialize throws. Each pair whose
        /// key equals the name, ignoring case, is added in order. A key given twice therefore
        /// yields two entries: list parameters return both, and single-value ones read only the
        /// first.
        /// </summary>
        private AbstractParameter AddParameter(Type type, bool required, string name, List<KeyValuePair<string, ParameterData>> dataList)
        {
            AbstractParameter parameter = Activator.CreateInstance(type) as AbstractParameter;
            parameter.Initialize(Engine.Expression, name);
            dataList
                .FindAll(x => string.Compare(x.Key, parameter.Name, true) == 0)
                .ForEach(x => parameter.AddData(x.Value));
            Parameters.Add(parameter);

            if (required && !parameter.HasValue)
            {
                // Outside play mode nothing is logged, but the command is still marked invalid.
                if (Application.isPlaying)
                {
                    Debug.LogErrorFormat("[{0}] Required parameter '{1}' is missing", GetType().Name, parameter.Name);
                }
                IsInvalid = true;
            }

            return parameter;
        }

        public virtual void PreExecute()
        {
        }

        public virtual void Execute()
        {
        }

        /// <summary>
        /// Class-level metadata holding a command's category, name and description.
        /// </summary>
        [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
        protected class CommandAttribute : Attribute
        {
            public CommandAttribute(string category, string name, string description)
            {
                Category = category;
                Name = name;
                Description = description;
            }

            public string Category { get; set; }
            public string Name { get; set; }
            public string Description { get; set; }
        }

        /// <summary>
        /// Marks a field or property as a command parameter. The parameterless form is optional,
        /// with an empty description and default value. Name can be set as a named argument to
        /// override the member name.
        /// </summary>
        [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
        public class ParameterAttribute : Attribute
        {
            public ParameterAttribute()
                : this(false, string.Empty, string.Empty)
            {
            }

            public ParameterAttribute(bool required, string description, string defaultValue)
            {
                Required = required;
                Description = description;
                DefaultValue = defaultValue;
            }

            public bool Required { get; set; }
            public string Name { get; set; }
            public string Description { get; set; }
            public string DefaultValue { get; set; }
        }

        /// <summary>
        /// Shorthand that always sets Required to true.
        /// </summary>
        [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
        public class RequiredParameterAttribute : ParameterAttribute
        {
            public RequiredParameterAttribute()
                : this(string.Empty)
            {
            }

            public RequiredParameterAttribute(string description)
                : this(description, string.Empty)
            {
            }

            public RequiredParameterAttribute(string description, string defaultValue)
                : base(true, description, defaultValue)
            {
            }
        }

        /// <summary>
        /// Shorthand that always sets Required to false.
        /// </summary>
        [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
        public class OptionalParameterAttribute : ParameterAttribute
        {
            public OptionalParameterAttribute()
                : this(string.Empty)
            {
            }

            public OptionalParameterAttribute(string description)
                : this(description, string.Empty)
            {
            }

            public OptionalParameterAttribute(string description, string defaultValue)
                : base(false, description, defaultValue)
            {
            }
        }
    }

    public abstract class AbstractCommand<T> : AbstractCommand where T : Engine
    {
        protected AbstractCommand()
        {
        }

        /// <summary>
        /// Hides the base property; the as-cast returns null when the engine passed to Initialize
        /// is not a T.
        /// </summary>
        public new T Engine
        {
            get { return base.Engine as T; }
        }
    }
}
