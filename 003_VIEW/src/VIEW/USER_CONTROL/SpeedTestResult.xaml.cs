/*
 * Builds a table of which resolutions and frame rates fit within a measured data speed, and shows
 * it in dataGrid through a private SpeedTestViewModel. A change to CurrentDataSpeedSize,
 * DecoderBit or SourceList calls RefreshResult, which does nothing until all three hold positive
 * or non-empty values. Each usable source entry becomes a DecoderContainInfo row whose 144, 120,
 * 60 and 30 fps columns are marked " O ", " X " or " - ". The finished list replaces the view
 * model's collection, so the grid rebinds to a new collection rather than receiving item changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using VIEWMODELS.VIEWMODEL;
using Controllayer;
using System.Collections.ObjectModel;

namespace VIEW.USER_CONTROL
{
    /// <summary>
    /// SpeedTestResult.xaml 的互動邏輯
    /// </summary>
    public partial class SpeedTestResult : UserControl
    {
        private SpeedTestViewModel vm = new SpeedTestViewModel();
        public SpeedTestResult()
        {
            InitializeComponent();

            // Only the grid is bound to vm, so the control's own DataContext keeps inheriting from
            // its parent for outside bindings to the dependency properties.
            dataGrid.DataContext = vm;
        }
        #region DependencyProperty
        // The current device speed size.
        public static readonly DependencyProperty CurrentDataSpeedSizeProperty =
           DependencyProperty.Register("CurrentDataSpeedSize", typeof(double), typeof(SpeedTestResult),
             new PropertyMetadata((double)0, new PropertyChangedCallback(OnCurrentDataSpeedSizeChanged)));

        // The decoder Bit.
        public static readonly DependencyProperty DecoderBitProperty =
            DependencyProperty.Register("DecoderBit", typeof(double), typeof(SpeedTestResult),
              new PropertyMetadata((double)0, new PropertyChangedCallback(OnDecoderBitChanged)));


        // The Source support resolution list.
        public static readonly DependencyProperty SourceListProperty =
           DependencyProperty.Register("SourceList", typeof(List<sResolutionFps>), typeof(SpeedTestResult),
             new PropertyMetadata(new List<sResolutionFps>(), new PropertyChangedCallback(OnSourceListChanged)));

        public double DecoderBit
        {
            get { return (double)GetValue(DecoderBitProperty); }
            set { SetValue(DecoderBitProperty, value); }
        }

        public double CurrentDataSpeedSize
        {
            get { return (double)GetValue(CurrentDataSpeedSizeProperty); }
            set { SetValue(CurrentDataSpeedSizeProperty, value); }
        }

        /// <summary>
        /// The callback runs only when a different list is assigned, so adding items to the current
        /// list in place does not refresh the table.
        /// </summary>
        public List<sResolutionFps> SourceList
        {
            get { return (List<sResolutionFps>)GetValue(SourceListProperty); }
            set { SetValue(SourceListProperty, value); }
        }
        #endregion
        private static void OnCurrentDataSpeedSizeChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            SpeedTestResult us = sender as SpeedTestResult;
            us.RefreshResult();
        }
        private static void OnSourceListChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            SpeedTestResult us = sender as SpeedTestResult;
            us.RefreshResult();
        }
        private static void OnDecoderBitChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            SpeedTestResult us = sender as SpeedTestResult;
            us.RefreshResult();
        }
        private static void OnDecoderContainInfoListChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
        }
        public void RefreshResult()
        {
            // When any input is missing, the method returns early and the rows from the last
            // successful refresh stay on screen.
            if (CurrentDataSpeedSize <= 0)
                return;
            if (SourceList == null || SourceList.Count <= 0)
                return;
            if (DecoderBit <= 0)
                return;

            ObservableCollection<DecoderContainInfo> CurrentList = new ObservableCollection<DecoderContainInfo>();
            foreach (var SupportResolutionFps in SourceList)
            {
                // Entries with a blank name, a non-positive size, or no frame rates are skipped
                // and produce no row.
                if (String.IsNullOrWhiteSpace(SupportResolutionFps.strResolution))
                    continue;
                if (SupportResolutionFps.unHeight <= 0)
                    continue;
                if (SupportResolutionFps.unWidth <= 0)
                    continue;
                if (SupportResolutionFps.nFpsList == null || SupportResolutionFps.nFpsList.Count <= 0)
                    continue;
                DecoderContainInfo temp = new DecoderContainInfo();
                temp.Resolution = SupportResolutionFps.strResolution;
                // A rate is marked " O " when DecoderBit × nResolutionSize × fps is at most
                // CurrentDataSpeedSize, and " - " when the source does not list it. For example,
                // with DecoderBit 2, nResolutionSize 1000 and speed 250000, 144 fps needs 288000
                // and gets " X ", while 120 fps needs exactly 240000 and gets " O ".
                if (SupportResolutionFps.nFpsList.Contains(144))
                    temp.IsSupportFps144 = (DecoderBit * SupportResolutionFps.nResolutionSize * 144) <= CurrentDataSpeedSize ? " O " : " X ";
                else
                    temp.IsSupportFps144 = " - ";
                 
                if (SupportResolutionFps.nFpsList.Contains(120))
                     temp.IsSupportFps120 = (DecoderBit * SupportResolutionFps.nResolutionSize * 120) <= CurrentDataSpeedSize ? " O " : " X ";
                else
                    temp.IsSupportFps120 = " - ";
                if (SupportResolutionFps.nFpsList.Contains(60))
                    temp.IsSupportFps60 = (DecoderBit * SupportResolutionFps.nResolutionSize * 60) <= CurrentDataSpeedSize ? " O " : " X ";
                else
                    temp.IsSupportFps60 = " - ";
                if (SupportResolutionFps.nFpsList.Contains(30))
                    temp.IsSupportFps30 = (DecoderBit * SupportResolutionFps.nResolutionSize * 30) <= CurrentDataSpeedSize ? " O " : " X ";
                else
                    temp.IsSupportFps30 = " - ";
                // Rows whose bIsAllNotSupport flag is true are left out of the table.
                if (temp.bIsAllNotSupport == false)
                    CurrentList.Add(temp);
            }

            // Reverse puts the rows in the opposite order to SourceList, and assigning a new
            // collection goes through the setter that raises the change notice the grid listens
            // for.
            vm.DecoderContainInfoList = new ObservableCollection<DecoderContainInfo>(CurrentList.Reverse());
        }
    }

    /// <summary>
    /// Holds the rows for dataGrid and raises PropertyChanged through the base OnPropertyChanged
    /// whenever the whole list is replaced.
    /// </summary>
    public class SpeedTestViewModel : ViewModel
    {
        public ObservableCollection<DecoderContainInfo> DecoderContainInfoList
        {
            get { return m_DecoderContainInfoList; }
            set
            {
                m_DecoderContainInfoList = value;
                OnPropertyChanged("DecoderContainInfoList");
            }
        }
        /// <summary>
        /// Starts as an empty collection, so the grid binds to an empty list before the first
        /// successful refresh.
        /// </summary>
        private ObservableCollection<DecoderContainInfo> m_DecoderContainInfoList = new ObservableCollection<DecoderContainInfo>();
    }
}
