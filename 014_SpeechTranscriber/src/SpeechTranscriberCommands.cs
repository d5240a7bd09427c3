using System;
using System.Windows;
using System.Windows.Input;

namespace SpeechTranscriber
{
    /// <summary>
    /// The view model's commands. They are built with no arguments, so they reach the view model
    /// through the main window.
    /// </summary>
    public abstract class SpeechTranscriberCommand : ICommand
    {
        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            MainWindow mainWindow = (MainWindow)Application.Current.MainWindow;
            Execute(mainWindow, mainWindow.SpeechTranscriberViewModel, parameter);
        }

        protected abstract void Execute(MainWindow mainWindow, SpeechTranscriberViewModel viewModel, object parameter);
    }

    public class ColorWhiteCommand : SpeechTranscriberCommand
    {
        protected override void Execute(MainWindow mainWindow, SpeechTranscriberViewModel viewModel, object parameter)
        {
            viewModel.SetBrushColor(BarrageColor.White);
        }
    }

    public class ColorRedCommand : SpeechTranscriberCommand
    {
        protected override void Execute(MainWindow mainWindow, SpeechTranscriberViewModel viewModel, object parameter)
        {
            viewModel.SetBrushColor(BarrageColor.Red);
        }
    }

    public class ColorGreenCommand : SpeechTranscriberCommand
    {
        protected override void Execute(MainWindow mainWindow, SpeechTranscriberViewModel viewModel, object parameter)
        {
            viewModel.SetBrushColor(BarrageColor.Green);
        }
    }

    public class ColorBlueCommand : SpeechTranscriberCommand
    {
        protected override void Execute(MainWindow mainWindow, SpeechTranscriberViewModel viewModel, object parameter)
        {
            viewModel.SetBrushColor(BarrageColor.Blue);
        }
    }

    /// <summary>
    /// The parameter is the chosen AudioDeviceInfo.
    /// </summary>
    public class SelectMicrophoneCommand : SpeechTranscriberCommand
    {
        protected override void Execute(MainWindow mainWindow, SpeechTranscriberViewModel viewModel, object parameter)
        {
            viewModel.SelectedMicrophone = parameter as AudioDeviceInfo;
        }
    }

    /// <summary>
    /// Unfold shows more caption lines; Recover folds back to the default height.
    /// </summary>
    public class UnfoldCommand : SpeechTranscriberCommand
    {
        protected override void Execute(MainWindow mainWindow, SpeechTranscriberViewModel viewModel, object parameter)
        {
            viewModel.BarrageHeight = SpeechTranscriberViewModel.UnfoldBarrageHeight;
            viewModel.IsUnfold = true;
        }
    }

    public class RecoverCommand : SpeechTranscriberCommand
    {
        protected override void Execute(MainWindow mainWindow, SpeechTranscriberViewModel viewModel, object parameter)
        {
            viewModel.BarrageHeight = SpeechTranscriberViewModel.DefaultBarrageHeight;
            viewModel.IsUnfold = false;
        }
    }

    /// <summary>
    /// Maximize lets the captions fill the screen ("*" rows cannot be dragged); Original goes back
    /// to the height and position kept before.
    /// </summary>
    public class MaximizeCommand : SpeechTranscriberCommand
    {
        protected override void Execute(MainWindow mainWindow, SpeechTranscriberViewModel viewModel, object parameter)
        {
            viewModel.OldBarrageHeight = viewModel.BarrageHeight;
            viewModel.OldMoveHeight = viewModel.MoveHeight;
            viewModel.RemainingHeight = "0";
            viewModel.BarrageHeight = "*";
            viewModel.MoveHeight = 0;
            viewModel.IsOriginal = false;
            viewModel.IsMaximize = true;
        }
    }

    public class OriginalCommand : SpeechTranscriberCommand
    {
        protected override void Execute(MainWindow mainWindow, SpeechTranscriberViewModel viewModel, object parameter)
        {
            viewModel.RemainingHeight = "*";
            viewModel.BarrageHeight = viewModel.OldBarrageHeight;
            viewModel.MoveHeight = viewModel.OldMoveHeight;
            viewModel.IsMaximize = false;
            viewModel.IsOriginal = true;
        }
    }

    /// <summary>
    /// Shrinks the window to the floating window.
    /// </summary>
    public class MinimizeCommand : SpeechTranscriberCommand
    {
        protected override void Execute(MainWindow mainWindow, SpeechTranscriberViewModel viewModel, object parameter)
        {
            mainWindow.SetMinimize();
        }
    }

    public class DefaultFontCommand : SpeechTranscriberCommand
    {
        protected override void Execute(MainWindow mainWindow, SpeechTranscriberViewModel viewModel, object parameter)
        {
            viewModel.BarrageFontSize = SpeechTranscriberViewModel.DefaultArrageFontSize;
        }
    }
}
