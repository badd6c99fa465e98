/*
 * A window that plays its FlashStoryboard resource on request, doing the lookup and Begin through
 * CRecMain.Singleton.InvokeIfNecessary.
 */
namespace VIEW.WINDOW
{
    using RECentral;
    using System;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;

    public partial class CFlashStoryBoardWindow : Window
    {
        public CFlashStoryBoardWindow()
        {
            this.InitializeComponent();
        }

        public void FireFlashStoryBoard()
        {
            CRecMain.Singleton.InvokeIfNecessary(false, new Action(delegate {
                Storyboard obj2 = base.FindResource("FlashStoryboard") as Storyboard;
                // The as cast gives null when the resource is not a Storyboard, and then nothing
                // plays.
                if (obj2 != null)
                {
                    obj2.Begin(this);
                }
            }));
        }
    }
}
