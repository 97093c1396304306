/*
 * Builds an icon preview list by reading two theme resource dictionaries and merging their entries
 * by key. The constructor starts loading at once: a thread-pool task hands the dictionary work to
 * the UI dispatcher, then clears IsLoading. Each item keeps one value slot per source, in the
 * order the paths are passed, so slot 0 holds the light resource and slot 1 the dark one.
 */
using System;
using System.Linq;
using System.Text.Json;
using CommunityToolkit.Mvvm.ComponentModel;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using IXVOTRA.UI.MasterStyle;

namespace IXVOTRA.UI.ViewModels
{
    public class IconPreviewViewModel : WindowViewModelBase
    {
        private ObservableCollection<ResourceDisplayViewModel> _DrawingImageVMs = new ObservableCollection<ResourceDisplayViewModel>();
        public ObservableCollection<ResourceDisplayViewModel> DrawingImageVMs
        {
            get { return _DrawingImageVMs; }
            set { SetProperty(ref _DrawingImageVMs, value); }
        }


        private bool _IsLoading = false;
        public bool IsLoading
        {
            get { return _IsLoading; }
            set { SetProperty(ref _IsLoading, value); }
        }

        public IconPreviewViewModel()
        {
            InitializeDrawingImageVMs();
        }


        /// <summary>
        /// IsLoading is cleared from the worker thread only after Dispatcher.Invoke has returned,
        /// so it stays true until every entry has been added.
        /// </summary>
        private void InitializeDrawingImageVMs()
        {
            IsLoading = true;

            Task.Run(() =>
            {
                string urlLight = "pack://application:,,,/IconPacks;component/Themes/SVGIcons.Light.xaml";
                string urlDark = "pack://application:,,,/IconPacks;component/Themes/SVGIcons.Dark.xaml";

                // Invoke blocks the worker until the delegate has finished on the UI thread, where
                // the collection is filled.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    CreateResourceDisplayViewModel(urlLight, urlDark);
                });

                IsLoading = false;
            });
        }

        /// <summary>
        /// For each source index i, loads that dictionary and writes each entry's value into slot i
        /// of the item with the same key. A key not seen before gets a new item with one null slot
        /// per source. Example: a key found only in the dark dictionary ends with SourceList [null,
        /// darkValue].
        /// </summary>
        private void CreateResourceDisplayViewModel(params string[] sourcePaths)
        {
            for (int i = 0; i < sourcePaths.Length; i++)
            {
                ResourceDictionary r = new ResourceDictionary();
                r.Source = new Uri(sourcePaths[i]);

                foreach (object key in r)
                {
                    if (key is System.Collections.DictionaryEntry dekv)
                    {
                        ResourceDisplayViewModel dvm = null;

                        dvm = _DrawingImageVMs.FirstOrDefault(t => t.Key == dekv.Key.ToString());

                        if (dvm == null)
                        {
                            dvm = new ResourceDisplayViewModel
                            {
                                Key = dekv.Key.ToString(),
                                SourceList = new object[sourcePaths.Length]
                            };

                            _DrawingImageVMs.Add(dvm);
                        }

                        dvm.SourceList[i] = dekv.Value;
                    }
                }
            }
        }

        /// <summary>
        /// The order of the slots in SourceList matches the order of the paths given to
        /// CreateResourceDisplayViewModel.
        /// </summary>
        public class ResourceDisplayViewModel : ObservableObject
        {
            private string _Key = string.Empty;
            public string Key
            {
                get { return _Key; }
                set { SetProperty(ref _Key, value); }
            }

            private object[] _SourceList;
            public object[] SourceList
            {
                get { return _SourceList; }
                set { SetProperty(ref _SourceList, value); }
            }
        }
    }
}
