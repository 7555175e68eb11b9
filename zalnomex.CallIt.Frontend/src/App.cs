using System;
using System.Windows;
using zalnomex.CallIt.Frontend.ViewModels.Main;
using zalnomex.CallIt.Frontend.Views.Main;
using zalnomex.CallIt.Shared;

namespace zalnomex.CallIt.Frontend
{
    public class App : Application
    {
        #region Fields

        private MainView mainView;

        #endregion

        #region Properties

        public static ApplicationManager ApplicationCore
        {
            get { return ApplicationManager.Current; }
        }

        public static MainViewModel MainViewModel
        {
            get { return DependencyResolver.Resolve<MainViewModel>(); }
        }

        #endregion

        #region Methods

        public static void RunOnUiThread(Action action)
        {
            Application application = Application.Current;
            if (application == null || application.Dispatcher.CheckAccess())
                action();
            else
                application.Dispatcher.Invoke(action);
        }

        public new int Run()
        {
            Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri(Constants.PATH_STYLE_STANDARD, UriKind.RelativeOrAbsolute) });
            mainView = new MainView();
            MainWindow = mainView;
            return base.Run(mainView);
        }

        public void ShowMainView()
        {
            RunOnUiThread(() =>
            {
                mainView.ShowView();
                mainView.Activate();
                mainView.ProcessCommandLineArguments();
            });
        }

        #endregion
    }
}
