using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace VIEW.MDI
{
    /// <summary>
    /// The container of the scene's sources (MdiChild): it places them on a canvas at the position of their view
    /// models (WinLeft, WinTop), in the order of Children, the last one on top.
    /// </summary>
    public class MdiContainer : UserControl
    {
        private Canvas m_cvChildren = new Canvas();
        private ObservableCollection<MdiChild> m_obcChildren = new ObservableCollection<MdiChild>();

        public MdiContainer()
        {
            this.ClipToBounds = true;
            this.Content = m_cvChildren;
            m_obcChildren.CollectionChanged += OnChildrenChanged;
        }

        public ObservableCollection<MdiChild> Children
        {
            get { return m_obcChildren; }
        }

        private void OnChildrenChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (null != e.OldItems)
            {
                foreach (MdiChild child in e.OldItems)
                {
                    m_cvChildren.Children.Remove(child);
                }
            }

            if (null != e.NewItems)
            {
                foreach (MdiChild child in e.NewItems)
                {
                    if (!m_cvChildren.Children.Contains(child))
                    {
                        child.SetBinding(Canvas.LeftProperty, new Binding("WinLeft"));
                        child.SetBinding(Canvas.TopProperty, new Binding("WinTop"));
                        m_cvChildren.Children.Add(child);
                    }
                }
            }

            if (NotifyCollectionChangedAction.Reset == e.Action)
            {
                m_cvChildren.Children.Clear();
            }

            // the order of the children is their z-order
            for (int i = 0; i < m_obcChildren.Count; i++)
            {
                Panel.SetZIndex(m_obcChildren[i], i);
            }
        }

        /// <summary>
        /// True when child is the top one.
        /// </summary>
        public bool IsTopChild(MdiChild child)
        {
            return 0 < m_obcChildren.Count && m_obcChildren[m_obcChildren.Count - 1] == child;
        }

        /// <summary>
        /// Cropping a source is done while the Alt key is held in the window of the sources (CMDIWindow.IsSetClip).
        /// </summary>
        public bool GetIsSetClip()
        {
            VIEW.WINDOW.CMDIWindow wndMDI = Window.GetWindow(this) as VIEW.WINDOW.CMDIWindow;
            return null != wndMDI && wndMDI.IsSetClip;
        }

        public Size GetContainerSize()
        {
            return new Size(this.ActualWidth, this.ActualHeight);
        }

        public void ForceUpdateContainerSize()
        {
            // the control layer's events (OnGraphIsReady) ask for it on their own thread
            Dispatcher.Invoke(() =>
            {
                this.InvalidateMeasure();
                this.UpdateLayout();
            });
        }

        /// <summary>
        /// The position of rcChild moved so that the whole child is inside the container.
        /// </summary>
        public Point InvalidateSize(Rect rcChild, bool bMove)
        {
            double dX = Math.Max(0, Math.Min(rcChild.X, this.ActualWidth - rcChild.Width));
            double dY = Math.Max(0, Math.Min(rcChild.Y, this.ActualHeight - rcChild.Height));
            return new Point(dX, dY);
        }

        /// <summary>
        /// The position of rcChild moved so that its top-left corner is inside the container; the child may overflow.
        /// </summary>
        public Point InvalidateSizeWithOverflow(Rect rcChild)
        {
            double dX = Math.Max(0, Math.Min(rcChild.X, this.ActualWidth));
            double dY = Math.Max(0, Math.Min(rcChild.Y, this.ActualHeight));
            return new Point(dX, dY);
        }
    }
}
