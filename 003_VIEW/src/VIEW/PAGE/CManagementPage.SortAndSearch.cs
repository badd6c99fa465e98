/*
 * Builds the page's file list from database searches and shows upload details on hover.
 * SetSortType maps a sort key to a search order, sends the extension filters, fetches every
 * matching file under the configured directory, and then on a queued task wraps each result in a
 * FileInfoViewModel, keeping only files that exist on disk. CreateSearchFileInfoCollections does a
 * keyword search in one pass while holding m_objSync, stopping any running thumbnail thread first.
 * Both paths end by starting thumbnail generation. strFileUpdater is stamped with a fresh GUID by
 * each SetSortType call, so a newer request stops older queued loops.
 */
using RECentral;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Shapes;
using REGISTRY = RECentral.REGISTRY;
using VIEW.PAGE.GROUP;
using VIEWMODELS;
using VIEWMODELS.VIEWMODEL;
using Path = System.IO.Path;

namespace VIEW.PAGE
{
	/// <summary>
	/// CManagementPage.xaml 的互動邏輯
	/// </summary>
	public partial class CManagementPage : Page
	{
		#region 排序方式
		/// <summary>
		/// Unknown sort keys fall back to Name; for example "Sort.Type" selects Extension.
		/// bIncrease is passed to the search unchanged, next to the order.
		/// </summary>
		private void SetSortType(string strSort, bool bIncrease, string strGameTag, string strSubTag)
		{
			if (FileListView.Equals(null))
			{
				return;
			}
			string strDirectory;

			// Root directory from the registry configuration; each result's relative directory and
			// file name are combined under it.
			strDirectory = RECentral.REGISTRY.CRegistryConfig.Singleton.Read<string>(RECentral.REGISTRY.REG_CONFIG.DIRECTORY, RECentral.REGISTRY.EM_REG_TYPE.PATH);

			// An empty keyword means the search is narrowed only by the filters and the two tags.
			string strKeyword = "";
			DorteRo.EnumSearchOrder searchOrder;
			switch (strSort)
			{
				case "Sort.Name":
				{
					searchOrder = DorteRo.EnumSearchOrder.Name;
				}
				break;
				case "Sort.Date":
				{
					searchOrder = DorteRo.EnumSearchOrder.CreatedDate;
				}
				break;
				case "Sort.Size":
				{
					searchOrder = DorteRo.EnumSearchOrder.Size;
				}
				break;
				case "Sort.Type":
				{
					searchOrder = DorteRo.EnumSearchOrder.Extension;
				}
				break;
				case "Sort.Length":
				{
					searchOrder = DorteRo.EnumSearchOrder.Duration;
				}
				break;
				case "Sort.LastModifyTime":
				{
					searchOrder = DorteRo.EnumSearchOrder.FileLastModifyTime;
				}
				break;
				default:
				{
					searchOrder = DorteRo.EnumSearchOrder.Name;
				}
				break;
			}


			//搜尋全部
			object listDbFiles = new List<DorteRo.Database.DbFile>();
			// Both search paths send the filter list just before issuing the search command.
			SetFilters();
			// listDbFiles is passed by ref as an object and may be replaced by the call, which is
			// why it is read through dynamic casts below.
			var ret = MgrControllayer.CMgrControllayer.Singleton.GetCommand(MgrControllayer.MGR_CTRL_CMD.GET_DB_SEARCH_FILES, ref listDbFiles, strDirectory, strKeyword, strGameTag, strSubTag, searchOrder, bIncrease);

			if (ret && (dynamic)listDbFiles != null)
			{
				//避免Game List的設定，被Song List覆蓋
				vmFileInfoCollections.FileInfoCollection.Clear();
				// Each call stamps its own GUID; the loop checks it for every file and stops as
				// soon as a later call overwrites strFileUpdater.
				string strGuid = Guid.NewGuid().ToString();
				vmFileInfoCollections.strFileUpdater = strGuid;
				m_TaskQueue.AddTask(new WaitCallback((object o) =>
				{
					ObservableCollection<FileInfoViewModel> listViewModel = new ObservableCollection<FileInfoViewModel>();
					int nCount = 0;
					// After every 20 files the task sleeps 10 ms; for example, 100 files give 5
					// pauses, about 50 ms in all.
					foreach (DorteRo.Database.DbFile file in (dynamic)listDbFiles)
					{
						if (vmFileInfoCollections.strFileUpdater.Equals(strGuid))
						{
							FileInfoViewModel vm = new FileInfoViewModel();
							vm.Group = new GROUP.GroupDescription(file);
							vm.strFileFullPath = Path.Combine(strDirectory, file.DbDirectory.DirectoryPath, file.FileName);
							vm.dbFile = file;
							// The existence check and the add run through InvokeIfNecessary.
							// Reassigning the same collection after each add swaps it in for the
							// one cleared above on the first file.
							CRecMain.Singleton.InvokeIfNecessary(true, new Action(() =>
							{
								if (System.IO.File.Exists(vm.strFileFullPath))
								{
									listViewModel.Add(vm);
									vmFileInfoCollections.FileInfoCollection = listViewModel;
								}
							}
								));

						}
						else
							break;
						nCount++;
						if (nCount % 20 == 0)
							Thread.Sleep(10);
					}
					// Runs after the loop, whether it finished or broke out on a newer GUID.
					UpdateThumbnail();
				}));
			}
		}
		#endregion

		#region 濾鏡
		/// <summary>
		/// Fixed extension list, sent with its casing exactly as written.
		/// </summary>
		private void SetFilters()
		{
			List<string> filterlistTemp = new List<string>() {
				 "mp4" ,
				 "avi",
				 "TS",
				 "JPG",
				 "PNG"
				};
			MgrControllayer.CMgrControllayer.Singleton.SetCommand(MgrControllayer.MGR_CTRL_CMD.SET_DB_FILTERS, filterlistTemp);
		}
		#endregion

		#region 縮圖
		/// <summary>
		/// With no argument, clears the cancel flag and starts GenerateMissingThumbnails on a
		/// background thread kept in m_tdUpdateInfo, so a later keyword search can stop it.
		/// </summary>
		private void UpdateThumbnail(object vmFile=null)
		{
			if (vmFile == null)
			{
				bIsForeceToCancelUpdateThumbnail = false;
				m_tdUpdateInfo = new Thread(GenerateMissingThumbnails);
				m_tdUpdateInfo.IsBackground = true;
				m_tdUpdateInfo.Start();
			}
			else if (vmFile is FileInfoViewModel)
			{
				ThreadPool.QueueUserWorkItem(new WaitCallback(delegate
				{
					FileInfoViewModel _vmFile = vmFile as FileInfoViewModel;
				}));
			}
		}
		#endregion

		#region NEW_FOLDER
		private void CreateNewFolder()
		{

		}
		#endregion

		#region READ_FILES

		#region Create ObservableCollection<FileInfoViewModel>
		private bool CreateFileInfoCollections(string strDirectory)
		{
			bool bRet = false;

			return bRet;
		}
		#endregion

		#region Search ObservableCollection<FileInfoViewModel>
		private bool CreateSearchFileInfoCollections(string strDirectory, String strKeyword)
		{
			bool bRet = false;

			// Waits at most 100 ms for m_objSync; if the lock is not taken, nothing is searched
			// and false is returned.
			if (Monitor.TryEnter(m_objSync, 100))
			{
				try
				{
					#region StopThreadTdUpdateInfo

					if (m_tdUpdateInfo != null)
					{
						if (m_tdUpdateInfo.IsAlive)
						{
							// Sets the cancel flag, waits up to one second for the thread to
							// finish, then aborts it.
							bIsForeceToCancelUpdateThumbnail = true;
							m_tdUpdateInfo.Join(1000);
							m_tdUpdateInfo.Abort();
						}
					}
					#endregion

					#region clear
					if ((vmFileInfoCollections != null) && (vmFileInfoCollections.FileInfoCollection != null))
						CRecMain.Singleton.InvokeIfNecessary(true, new Action(() => { vmFileInfoCollections.FileInfoCollection.Clear(); }));
					#endregion

					object listDbFiles = new List<DorteRo.Database.DbFile>();

					SetFilters();

					var ret = MgrControllayer.CMgrControllayer.Singleton.GetCommand(MgrControllayer.MGR_CTRL_CMD.GET_DB_SEARCH_FILES, ref listDbFiles, strDirectory, strKeyword);

					// An empty result leaves the collection cleared and returns false.
					if (ret && (dynamic)listDbFiles != null && ((dynamic)listDbFiles).Count > 0)
					{
						ObservableCollection<FileInfoViewModel> listViewModel = new ObservableCollection<FileInfoViewModel>();
						foreach (DorteRo.Database.DbFile file in (dynamic)listDbFiles)
						{
							var vm = new FileInfoViewModel()
							{
								dbFile = file,
								Group = new GROUP.GroupDescription(file),
								strFileFullPath = Path.Combine(strDirectory, file.DbDirectory.DirectoryPath, file.FileName)
							};
							if (System.IO.File.Exists(vm.strFileFullPath))
								listViewModel.Add(vm);
						}
						// The list is built here in one pass and assigned once, unlike the
						// incremental updates in SetSortType.
						vmFileInfoCollections.FileInfoCollection = listViewModel;

						UpdateThumbnail();
						bRet = true;
					}
				}
				finally
				{
					Monitor.Exit(m_objSync);
				}
			}
			
			return bRet;
		}

		#endregion

		#region Set Current Directory
		private bool SetCurrentDirectory(String strFullPath, bool bAdd2History=true)
		{
			bool bRet = false;

			return bRet;
		}
		#endregion

		#endregion

		#region 公用元件
		private void HCButton_MouseMove(object sender, MouseEventArgs e)
		{
			// The upload panel appears only when exactly one item is selected and nUploadState is
			// 1, 2, 3 or 5.
			if (FileListView.SelectedItems.Count == 1)
			{
				if (CRecMain.Singleton.vmManagementPage.nUploadState == 1
					|| CRecMain.Singleton.vmManagementPage.nUploadState == 2
					|| CRecMain.Singleton.vmManagementPage.nUploadState == 3
					|| CRecMain.Singleton.vmManagementPage.nUploadState == 5)
				{
					UploadingInfo.Visibility = Visibility.Visible;
				}
			}
		}

		private void HCButton_MouseLeave(object sender, MouseEventArgs e)
		{
			if (UploadingInfo.Visibility == Visibility.Visible)
				UploadingInfo.Visibility = Visibility.Collapsed;
		}
		#endregion

	}
}
