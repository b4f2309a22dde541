/*
 * Binds key gestures to one view model's DelegateCommands by adding InputBindingEx entries to a
 * window's InputBindings. The first Register call fixes the view model. It hooks Destroyed, which
 * runs Dispose, and hooks Initialized when the view model is not ready yet. The target window is
 * chosen once by SetWindow and shared by every later binding. Non-global bindings use the view
 * model's owner window, then its owner dialog. Otherwise the main window is used, and the view
 * model's MDI document panel is recorded. Dispose removes the bindings and the subscriptions and
 * drops all references.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Microsoft.VisualStudio.Threading;
using OMS.Shared.Common;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;

namespace OMS.Controls.Helpers.HotKeys
{
    public class HotKeysService
    {    
        /// <summary>
        /// Held weakly so the service keeps neither the window, the panel nor the view model alive.
        /// </summary>
        private WeakReferenceEx<Window> _window;

        private WeakReferenceEx<DevExpress.Xpf.Docking.DocumentPanel> _mdiChild; 
        
        private bool _bindingsRegistered;
        
        private WeakReferenceEx<BaseViewModel> _viewModel;

        /// <summary>
        /// Tracks added bindings, for the duplicate checks and for removal in Dispose.
        /// </summary>
        private readonly List<InputBindingEx> _bindings;
        
        private readonly NavigationManager _navigationManager;

        public HotKeysService(NavigationManager navigationManager)
        {
            _navigationManager = navigationManager;
            _bindings = new List<InputBindingEx>();
        }

        /// <summary>
        /// Регистрация горячей клавиши, привязанной к команде
        /// </summary>
        /// <param name="viewModel">ViewModel, которого будет доступна данная команда</param>
        /// <param name="command">Команда</param>
        /// <param name="key">Клавиша</param>
        /// <param name="modifiers">Модификаторы клавиш Ctrl, Alt, Shift и т.д.</param>
        /// <param name="globalEvent">Глобальное событие</param>
        /// <param name="throwIfRegistered">Throw when the key combination is already registered</param>
        public void Register(BaseViewModel viewModel, MireDex.Client.Commands.DelegateCommand command, Key key, ModifierKeys? modifiers = null,
            bool globalEvent = false, bool throwIfRegistered = false)
        {
            // The first registration ties the service to this view model; passing any other view
            // model later throws.
            if (_viewModel == null)
            {
                _viewModel = new WeakReferenceEx<BaseViewModel>(viewModel);

                viewModel.Destroyed.Add(OnViewModelDestroyed);

                // A view model that is already initialized gets no callback; its window is looked
                // up by the SetWindow call below.
                if (!viewModel.IsInitialized) viewModel.Initialized.Add(ViewModel_Initialized);
            }
            else if (_viewModel.Target != viewModel)
            {
                throw new ArgumentException("viewModel");
            }

            InputBindingEx inputBinding = null;

            if (modifiers.HasValue)
            {
                inputBinding = new InputBindingEx(command, new KeyGesture(key, modifiers.Value), globalEvent);
            }
            else
            {
                inputBinding = new InputBindingEx(command, new KeyGesture(key), globalEvent);
            }
            
            // A missing modifier counts as ModifierKeys.None. For example, registering Ctrl+S a
            // second time with this flag throws.
            if (throwIfRegistered && _bindings.Any(x => x.Gesture is KeyGesture gesture && gesture.Key == key && gesture.Modifiers == (modifiers ?? ModifierKeys.None)))
            {
                throw new InvalidOperationException($"The key combination {modifiers} {key} is already registered.");
            }

            // Equal compares the command and GlobalEvent, not the gesture, so a second gesture for
            // the same command and flag is not added.
            if (_bindings.Any(x => x.Equal(inputBinding)))
            {
                return;
            }

            _bindings.Add(inputBinding);
            
            // Only the first call picks the window, and its globalEvent flag decides which window
            // that is.
            SetWindow(_viewModel.Target, globalEvent);
            _window.Target.InputBindings.Add(inputBinding);
        }

        public void Dispose()
        {
            // Dispose checks each reference for null, so calling it again, or after the targets
            // are collected, does nothing more.
            _viewModel?.Target?.Destroyed.Remove(OnViewModelDestroyed);
            _viewModel?.Target?.Initialized.Remove(ViewModel_Initialized);

            foreach (var binding in _bindings)
            {
                _window?.Target?.InputBindings.Remove(binding);
            }

            _bindings.Clear();
            
            _viewModel = null;
            
            if (_window is { Target: not null })
            {
                WeakEventManager<Window, EventArgs>.RemoveHandler(_window.Target, "StateChanged", Window_StateChanged);
            }

            _window = null;

            _mdiChild = null;
        }
        
        private void ViewModel_Initialized(object sender, EventArgs e)
        {
            // Waits 500 ms on the UI context before looking up the window. Forget discards the
            // returned task.
            Task.Delay(500).ContinueWith(result =>
            {
                if (_viewModel?.Target != null) 
                    SetWindow(_viewModel.Target);
            }, TaskScheduler.FromCurrentSynchronizationContext()).Forget();
        }
 
        
        private void OnViewModelDestroyed(object sender, EventArgs eventArgs)
        {
            Dispose();
        }

        private void SetWindow(BaseViewModel viewModel, bool globalEvent = false)
        {
            // Once a window is chosen it stays until Dispose clears it.
            if (_window != null) return;

            var found = false;

            if (_window == null && !globalEvent)
            {
                var window = _navigationManager.FindOwnerWindowByViewModel(viewModel);

                if (window != null)
                {
                    _window = new WeakReferenceEx<Window>(window);
                    found = true;
                }
            }
            
            if (_window == null && !globalEvent)
            {
                var dialogWindow = _navigationManager.FindOwnerDialogWindowByViewModel(viewModel);

                if (dialogWindow != null)
                {
                    _window = new WeakReferenceEx<Window>(dialogWindow);
                    found = true;
                }
            }

            // Global bindings, and view models with no owner window or dialog, fall back to the
            // application's main window.
            if (_window == null)
            {
                _window = new WeakReferenceEx<Window>(Application.Current.MainWindow);
                _mdiChild = new WeakReferenceEx<DevExpress.Xpf.Docking.DocumentPanel>(_navigationManager.FindMdiChildByViewModel(viewModel));
                found = true;
            }

            if (!found)
            {
                return;
            }

            if (_window is { Target: not null })
            {
                // Subscribed weakly; Dispose removes this handler.
                WeakEventManager<Window, EventArgs>.AddHandler(_window.Target, "StateChanged", Window_StateChanged);
            }
        }

        private void Window_StateChanged(object sender, EventArgs e)
        {
        }
    }
}
