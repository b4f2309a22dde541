namespace MireDex.Client.Utils
{
    /// <summary>
    /// Named parameters handed to a view and its view model when it opens, and read back by the
    /// view model.
    /// </summary>
    public class ViewParams : Dictionary<string, object>
    {
        public const string InputParameter = "InputParameter";
        public const string InputModel = "InputModel";
        public const string Permissions = "Permissions";

        public ViewParams()
        {
        }

        public ViewParams(IEnumerable<KeyValuePair<string, object>> items)
        {
            AddRange(items);
        }

        public string Title { get; set; }

        /// <summary>
        /// Whether the view these parameters belong to is shown as a dialog.
        /// </summary>
        public bool IsDialog { get; set; }

        /// <summary>
        /// Whether the view parameter under the key is true; a missing one is not.
        /// </summary>
        public bool True(string key) => this[key] is true;

        /// <summary>
        /// The signed-in user's token, as a screen hands it on under "JwtToken"; null when none was
        /// set.
        /// </summary>
        public string JwtToken
        {
            get => this["JwtToken"] as string;
            set => this["JwtToken"] = value;
        }

        /// <summary>
        /// Reading a missing name gives null instead of throwing.
        /// </summary>
        public new object this[string key]
        {
            get => TryGetValue(key, out var value) ? value : null;
            set => base[key] = value;
        }

        public static KeyValuePair<string, object> CreateItem(string key, object value) => new(key, value);

        public object Get(string key) => this[key];

        /// <summary>
        /// default(T) when the name is missing or its value is not a T.
        /// </summary>
        public T Get<T>(string key) => TryGetValue(key, out var value) && value is T result ? result : default;

        /// <summary>
        /// The parameter under the name when it is a T (an enum counts as its underlying type), else
        /// null: its callers test it against null and then read it from this[key] as the type they name.
        /// </summary>
        public object GetParameter<T>(string key) => this[key] is { } value && (value is T || value is Enum && Enum.GetUnderlyingType(value.GetType()) == (Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T))) ? value : null;

        public bool HasValue(string key) => TryGetValue(key, out var value) && value != null;

        public bool HasValue<T>(string key) => TryGetValue(key, out var value) && value is T;

        /// <summary>
        /// Sets the value under the name, as the indexer does; a name already there is replaced.
        /// </summary>
        public new void Add(string key, object value) => base[key] = value;

        public void AddOrReplace(string key, object value) => base[key] = value;

        public void AddRange(IEnumerable<KeyValuePair<string, object>> items)
        {
            foreach (var item in items)
                base[item.Key] = item.Value;
        }

        public void RemoveParams(params string[] keys)
        {
            foreach (var key in keys)
                Remove(key);
        }

        public ViewParams Clone() => new(this) { Title = Title };

        private const string WindowCloseAfterNavigateKey = "WindowCloseAfterNavigate";

        /// <summary>
        /// Asks the navigation to close the window being opened once it is shown: a view model
        /// that fails while it starts sets it when its window may not be shown yet.
        /// </summary>
        public void SetWindowCloseAfterNavigate(bool value) => this[WindowCloseAfterNavigateKey] = value;

        public bool WindowCloseAfterNavigate => Get<bool>(WindowCloseAfterNavigateKey);

        /// <summary>
        /// Copies each parameter onto the target's writable property of the same name when its
        /// value fits the property's type; other parameters and properties are left as they are.
        /// </summary>
        public void TryAddValuesTo<T>(T target) where T : class
        {
            if (target == null)
                return;

            foreach (var property in typeof(T).GetProperties())
            {
                if (!property.CanWrite || !TryGetValue(property.Name, out var value))
                    continue;

                if (value == null ? !property.PropertyType.IsValueType || Nullable.GetUnderlyingType(property.PropertyType) != null
                                  : property.PropertyType.IsInstanceOfType(value))
                {
                    property.SetValue(target, value);
                }
            }
        }
    }
}
