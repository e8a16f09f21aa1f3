/*
 * Contract for main page view models: they are disposable, expose back and home commands, and can
 * unregister from and re-register for messages.
 */
using System;
using System.Windows.Input;

namespace LorraZo.Main.ViewModel
{
    /// <summary>
    /// Interface to be implemented by all mainpage viewmodels
    /// </summary>
    public interface IMainPageViewModel : IDisposable
    {
        ICommand BackCommand { get; }
        ICommand HomeCommand { get; }
        void UnregisterMessages();
        void ReregisterForMessages();
    }

}
