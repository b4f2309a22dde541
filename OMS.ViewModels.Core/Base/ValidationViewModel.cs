using MireDex.Client.Utils;
using OMS.Remote;
using OMS.Utils.Helpers;
using OMS.ViewModels.Core.Navigation;
using System;
using OMS.Utils.Helpers.Messenger;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using OMS.ViewModels.Core.Validation;
using JetBrains.Annotations;
using System.Linq.Expressions;
using OMS.Resources;

namespace OMS.ViewModels.Core.Base
{
    /// <summary>
    /// Абстрактная модель отображения с ошибкой валидации
    /// </summary>
    public class ValidationViewModel : BaseViewModel, IValidationModel, INotifyDataErrorInfo
    {
        /// <summary>
        /// Были ли ошибки
        /// </summary>
        private bool _hasUnhandledErrors;

        /// <summary>
        /// Менеджер валидации
        /// </summary>
        protected IValidationManager ValidationManager;

        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="navigationManager"></param>
        /// <param name="messenger"></param>
        /// <param name="viewParams"></param>
        public ValidationViewModel(IValidationManager validationManager, NavigationManager navigationManager, Messenger messenger, ViewParams viewParams) : base(navigationManager, messenger, viewParams)
        {
            ValidationManager = validationManager;
        }

        /// <summary>
        /// Были ли ошибки
        /// </summary>
        public bool HasUnhandledErrors
        {
            get
            {
                return _hasUnhandledErrors;
            }
            set
            {
                // Skips RaiseCanExecuteChanged when the value does not change.
                if (_hasUnhandledErrors == value)
                {
                    return;
                }

                _hasUnhandledErrors = value;
                RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Были ли ошибки
        /// </summary>
        public bool HasErrors
        {
            get
            {
                // Reads the manager's current state each time, with no cached copy.
                return ValidationManager.HasErrors;
            }
        }

        /// <summary>
        /// Ошибка валидации
        /// </summary>
        public string Error { get; set; }

        /// <summary>
        /// The messages of the rules that fail now, one per rule.
        /// </summary>
        public ValidationMessageList ValidationMessages => new(ValidationManager.GetAllErrors());

        /// <summary>
        /// Режим редактирования
        /// </summary>
        public bool IsEdit
        {
            get
            {
                // Edit mode and validation enablement are the same flag, so turning validation off
                // makes the view read-only.
                return ValidationManager.Enabled;
            }
            set
            {
                SetEditMode(value);
            }
        }

        /// <summary>
        /// Режим доступен только для чтения
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return !IsEdit;
            }
        }

        /// <summary>
        /// Режим валидации по умолчанию
        /// </summary>
        protected virtual bool DefaultValidationMode => true;

        /// <summary>
        /// Событие изменения ошибок
        /// </summary>
        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        /// <summary>
        /// Получает коллекцию ошибок валидации для указанного свойства или для всего объекта.
        /// </summary>
        /// <param name="propertyName">Имя свойства для получения ошибок валидации; 
        /// null или Empty, если необходимо получить ошибки валидации для всего объекта.</param>
        /// <returns>Коллекция ошибок валидации для указанного свойства или для всего объекта.</returns>
        public IEnumerable GetErrors(string propertyName)
        {
            // Object-level errors are never reported; a null or empty name always yields an empty
            // sequence.
            if (String.IsNullOrEmpty(propertyName))
            {
                return Enumerable.Empty<object>();
            }

            var errors = ValidationManager.GetErrors(propertyName);
            // Bindings get an empty sequence rather than null when the manager has nothing for the
            // property.
            return errors ?? Enumerable.Empty<object>();
        }

        /// <summary>
        /// Проверяет валидно ли свойство
        /// </summary>
        /// <param name="propertyExpression">Выражение</param>
        /// <returns></returns>
        public bool IsValid(Expression<Func<object>> propertyExpression)
        {
            var property = propertyExpression.ExtractProperty();
            // An expression that does not resolve to a property counts as invalid.
            if (property == null)
            {
                return false;
            }

            var errors = ValidationManager.GetErrors(property.Name);
            return errors == null || errors.Count == 0;
        }

        /// <summary>
        /// Выполняет валидацию модели
        /// </summary>
        /// <returns>Результат валидации</returns>
        public virtual ValidationResult Validate()
        {
            var result = ValidationManager.Validate(this);
            return result;
        }

        /// <summary>
        /// Данный метод вызывается при оповещении об изменении свойств модели и без слова Raise - организованно преобразование
        /// </summary>
        public override void RaisePropertiesChanged()
        {
            // Validation runs before notification so bound views read errors that are already up
            // to date.
            Validate();
            base.RaisePropertiesChanged();
        }


        /// <summary>
        /// Выполняет валидацию модели
        /// </summary>
        /// <returns>Результат валидации</returns>
        public virtual ValidationResult Validate(Expression<Func<object>> propertyExpression)
        {
            PropertyInfo property = propertyExpression.ExtractProperty();
            var result = ValidationManager.Validate(property, this);
            OnErrorChanged(property.Name);

            return result;
        }


        /// <summary>
        /// Выполняет валидацию модели
        /// </summary>
        /// <returns>Результат валидации</returns>
        public virtual ValidationResult Validate<T>(Expression<Func<T>> propertyExpression)
        {
            // While property change notifications are suppressed, validation is skipped and
            // reported as successful.
            if (SuppressPropertyChange)
            {
                return ValidationResult.Successful;
            }

            PropertyInfo property = propertyExpression.ExtractProperty();
            var result = ValidationManager.Validate(property, this);
            OnErrorChanged(property.Name);

            return result;
        }

        /// <summary>
        /// Получает менеджер валидации
        /// </summary>
        /// <returns>Менеджер валидации</returns>
        public IValidationManager GetValidationManager()
        {
            return ValidationManager;
        }

        /// <summary>
        /// Вызывает событие изменения ошибки
        /// </summary>
        /// <param name="propertyName">Имя свойства, у которого были изменения</param>
        public void OnErrorChanged(string propertyName)
        {
            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Инициализация модели
        /// </summary>
        public override async Task Initialize()
        {
            // The finally block makes sure validation mode, notifications and OnInitialized still
            // run when InitializeInternal throws.
            try
            {
                // Rules are mapped with validation disabled so that loading data does not raise
                // errors midway.
                InitValidationManager();
                await InitializeInternal();
            }
            finally
            {
                // Validation is enabled only after the data is loaded.
                ValidationManager.Enabled = DefaultValidationMode;

                RaisePropertiesChanged();
                ValidationManager.RaiseErrorsChanged(this);

                OnInitialized();
            }
        }

        /// <summary>
        /// Изменение свойства
        /// </summary>
        /// <typeparam name="T">Тип свойства</typeparam>
        /// <param name="property">Выражение для получения свойства</param>
        /// <param name="prop">Свойство</param>
        /// <param name="value">Новое значение свойства</param>
        /// <param name="skipPropertyRaise">Пропускать ли вызов RaisePropertyChanged, необходимо для запрета каскадирования Raise событий</param>
        /// <param name="skipCanExecuteRaise">Пропускать вызов RaiseCanExecuteChanged, оставлено для последующих нужд</param>
        protected override bool SetProperty<T>(Expression<Func<T>> property, ref T prop, T value, bool skipPropertyRaise = false, bool skipCanExecuteRaise = false)
        {
            // CanExecuteChanged is always suppressed in the base call and raised once below, so it
            // fires only once per change.
            var isChanged = base.SetProperty(property, ref prop, value, true,
                true); // Отключил вызов каскада CanExecuteChanged, так как новым способом он срабатывает при необходимости, но валится очень много ошибок, поэтому пришлось отключить

            PropertyInfo propertyInfo = property.ExtractProperty();
            // Validation and ErrorsChanged run even when the value did not change, so errors are
            // refreshed on every assignment.
            ValidationManager.Validate(propertyInfo, this);
            OnErrorChanged(propertyInfo.Name);

            if (isChanged && !skipPropertyRaise)
            {
                // The property event is sent here, once, after the value is validated.
                RaisePropertyChanged(property);
            }
            
            if (isChanged && !skipCanExecuteRaise)
            {
                // Наследоваться сначала нужно от ValidationViewModel
                RaiseCanExecuteChanged();
            }

            return isChanged;
        }

        /// <summary>
        /// Изменение свойства
        /// </summary>
        /// <param name="firstExpression">Основное выражение для получения свойства</param>
        /// <param name="secondExpression">Вторичное выражение для получения свойстав</param>
        /// <param name="obj">Объект, свойство которого нужно мененять</param>
        /// <param name="value">Новое значение свойства</param>
        /// <param name="skipPropertyRaise">Пропускать ли вызов RaisePropertyChanged, необходимо для запрета каскадирования Raise событий</param>
        /// <param name="skipCanExecuteRaise">Пропускать вызов RaiseCanExecute, оставлено для последующих нужд</param>
        protected override bool SetProperty(Expression<Func<object>> firstExpression, Expression<Func<object>> secondExpression, object obj, object value, bool skipPropertyRaise = false, bool skipCanExecuteRaise = false)
        {
            // Same order as the other overload: validate on every call, then notify, then refresh
            // the commands only on a change.
            var isChanged = base.SetProperty(firstExpression, secondExpression, obj, value, true,
                true); // Отключил вызов каскада CanExecuteChanged, так как новым способом он срабатывает при необходимости, но валится очень много ошибок, поэтому пришлось отключить

            PropertyInfo property = firstExpression.ExtractProperty();
            ValidationManager.Validate(property, this);
            OnErrorChanged(property.Name);

            if (isChanged && !skipPropertyRaise)
            {
                RaisePropertyChanged(firstExpression);
            }

            if (isChanged && !skipCanExecuteRaise)
            {
                // Наследоваться сначала нужно от ValidationViewModel
                RaiseCanExecuteChanged();
            }

            return isChanged;
        }

        /// <summary>
        /// Shorter form read by the order view models: the property of <paramref name="obj"/> has the same name as the
        /// view-model property, so the call goes through the overload above with that property as the second expression
        /// (a null <paramref name="obj"/> names no property; that overload then writes nothing and returns false).
        /// </summary>
        protected bool SetProperty<T>(Expression<Func<T>> property, object obj, T value, bool skipPropertyRaise = false, bool skipCanExecuteRaise = false)
        {
            var name = property.ExtractProperty().Name;
            var firstExpression = Expression.Lambda<Func<object>>(Expression.Convert(property.Body, typeof(object)));
            var secondExpression = obj == null ? firstExpression : Expression.Lambda<Func<object>>(Expression.Convert(Expression.Property(Expression.Constant(obj), name), typeof(object)));
            return SetProperty(firstExpression, secondExpression, obj, value, skipPropertyRaise, skipCanExecuteRaise);
        }

        /// <summary>
        /// Form whose second expression names the member to write, a field of this view model (<c>() => _x</c>) or a
        /// property of its model (<c>() => Model.X</c>); the value is then validated and raised as the forms above do.
        /// </summary>
        protected bool SetProperty<T>(Expression<Func<T>> property, Expression<Func<T>> member, T value, bool skipPropertyRaise = false, bool skipCanExecuteRaise = false)
        {
            var body = (MemberExpression)member.Body;
            var owner = Expression.Lambda<Func<object>>(Expression.Convert(body.Expression!, typeof(object))).Compile()();
            if (body.Member is not FieldInfo field)
            {
                return SetProperty(Expression.Lambda<Func<object>>(Expression.Convert(property.Body, typeof(object))),
                    Expression.Lambda<Func<object>>(Expression.Convert(body, typeof(object))), owner, value, skipPropertyRaise, skipCanExecuteRaise);
            }

            // The field is written first, so the validation and the raise below read the new value.
            var prop = (T)field.GetValue(owner);
            field.SetValue(owner, value);
            return SetProperty(property, ref prop, value, skipPropertyRaise, skipCanExecuteRaise);
        }

        /// <summary>
        /// Removes the validation message shown for the property.
        /// </summary>
        protected void RemoveMessage(string propertyName)
        {
            ValidationManager.RemoveErrors(propertyName);
            OnErrorChanged(propertyName);
        }

        /// <summary>
        /// Мгновенный вызов переключения событий для обновления регулярных выражений
        /// </summary>
        public void RaiseErrorsChanged()
        {
            ValidationManager.RaiseErrorsChanged(this);
        }

        /// <summary>
        /// С задержкой вызвать обноления, если вызывать сразу то возникают ошибки
        /// </summary>
        public async Task RaiseErrorsChangedDelayed()
        {
            // The fixed 50 ms delay lets pending binding work finish before errors are re-raised.
            await Task.Delay(50);
            ValidationManager.RaiseErrorsChanged(this);
        }

        #region Protected methods

        /// <summary>
        /// Инициализация менеджера валидации
        /// </summary>
        protected virtual void InitValidationManager(bool forceEnable = false)
        {
            // By default this leaves validation disabled; Initialize later sets the real mode.
            ValidationManager.Enabled = forceEnable;
            ValidationManager.MapRules(this);
        }

        /// <summary>
        /// Устанавливает режим редактирования
        /// </summary>
        /// <param name="value">Значение</param>
        protected virtual void SetEditMode(bool value)
        {
            // Запоминаем режим валидации до изменения
            bool valid = IsEdit;

            ValidationManager.Enabled = value;

            RaisePropertyChanged(() => IsReadOnly);
            RaisePropertyChanged(() => IsEdit);

            // Validation runs only when edit mode is turned off; entering edit mode does not
            // validate.
            if (valid != value)
            {
                if (valid)
                {
                    Validate();
                }
            }
        }

        /// <summary>
        /// Уничтожает ресурсы при закрытии окна
        /// </summary>
        protected override void DestroyInternal()
        {
            // Disposed before base teardown, so base code must not use the validation manager
            // afterwards.
            ValidationManager.Dispose();
            base.DestroyInternal();
        }

        #endregion
    }
}
