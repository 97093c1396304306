/*
 * Loads the program log records stored for a name and type, and filters them with search terms
 * separated by spaces. ReadLogs turns each stored record into a LogStorageViewModel and inserts it
 * at the front of LogStorageList, which reverses the order the query returned. SearchedList starts
 * as a copy of that list. Search rebuilds SearchedList from the full list each time and keeps only
 * records whose AllContent matches every term.
 */
using CommunityToolkit.Mvvm.Input;
using IXVOTRA.UI.MasterStyle;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Input;

namespace IXVOTRA.UI.ViewModels
{
    public class LogContentViewModel : WindowViewModelBase
    {
        public ObservableCollection<string> _logContentList;
        public ObservableCollection<LogStorageViewModel> _searchedList;
        private string _LogContent;
        public ICommand SearchCommand { get; set; }
        public ObservableCollection<string> LogContentList
        {
            get { return _logContentList; }
            set { SetProperty(ref _logContentList, value); }
        }
        public ObservableCollection<LogStorageViewModel> SearchedList
        {
            get { return _searchedList; }
            set { SetProperty(ref _searchedList, value); }
        }
        public string LogContent
        {
            get => _LogContent; 
            set => SetProperty(ref _LogContent, value);
        }
        private string _searchText;
        public string SearchText
        {
            get => _searchText;
            set => SetProperty(ref _searchText, value);
        }
        private bool _isSearchListEmpty;
        public bool IsSearchListEmpty
        {
            get => _isSearchListEmpty; set => SetProperty(ref _isSearchListEmpty, value);
        }
        public ObservableCollection<LogStorageViewModel> _logStorageList;
        public ObservableCollection<LogStorageViewModel> LogStorageList
        {
            get { return _logStorageList; }
            set { SetProperty(ref _logStorageList, value); }
        }
        public LogContentViewModel(string name, string type)
        {
            // Starts empty so Search can split it before anything is typed. An empty search
            // returns the full list.
            SearchText = "";
            LogContentList = new ObservableCollection<string>();
            LogStorageList = new ObservableCollection<LogStorageViewModel>();
            SearchCommand = new RelayCommand(Search);
            ReadLogs(name, type);
            // Built after ReadLogs so the first filtered list already holds every record.
            SearchedList = new(LogStorageList);
        }
        /// <summary>
        /// Matches any line that contains three or more asterisks in a row. ReadText treats such a
        /// line as the end of a record.
        /// </summary>
        private const string patten = @"\*\*\*\**";
        private void Search()
        {
            // Starts each search from a fresh copy of the full list, so new terms never narrow an
            // earlier result.
            SearchedList.Clear();
            SearchedList = new(LogStorageList);
            string[] split = SearchText.Split(' ');
            List<string> strings = new();
            ObservableCollection<LogStorageViewModel> tempList = new(LogStorageList);
            foreach (var item in split)
            {
                if (!string.IsNullOrWhiteSpace(item))
                {
                    strings.Add(item);
                }
            }
            // Each term is used as a regular expression, so characters such as "." or "(" keep
            // their regex meaning; a term that is not a valid pattern is matched as literal text.
            foreach (string patten in strings)
            {
                // Each term filters what the previous term kept, so a record survives only if it
                // matches all of them. Example: "error disk" keeps a record containing both words
                // and drops one containing only "error". The loop variable hides the separator
                // constant of the same name.
                tempList = new ObservableCollection<LogStorageViewModel>(SearchedList);
                SearchedList.Clear();
                foreach (var logStorage in tempList)
                {
                    bool matched;
                    try
                    {
                        matched = Regex.IsMatch(logStorage.AllContent, patten);
                    }
                    catch (ArgumentException)
                    {
                        matched = logStorage.AllContent.Contains(patten);
                    }
                    if (matched)
                    {
                        SearchedList.Add(logStorage);
                    }
                }
            }
            // Assigning a new instance gives the setter a different reference, so it raises a
            // change notification.
            SearchedList = new(SearchedList);
            IsSearchListEmpty = SearchedList.Count == 0;
        }
        /// <summary>
        /// Builds one record per stored entry. The time is converted from the stored ticks, the
        /// level becomes LogType and the content becomes AllContent. LogContent is only scratch
        /// space and ends empty.
        /// </summary>
        private void ReadLogs(string name, string type)
        {
            var logList = DataCenter.Data.DB.DBProgramLogInfo.GetByNameAndType(name,type);
            LogContent = "";
            var model = new LogStorageViewModel();
            for (int i = 0; i < logList.Count; i++)
            {
                model.LogTime = DataCenter.ProgramLogHelper.ConvertLongToDateTime(logList[i].DateTimeTicks).ToString();
                model.LogType = logList[i].Level;
                LogContent = logList[i].Content;
                LogContentList.Insert(0, LogContent);
                // Inserting at index 0 reverses the stored order. AllContent, set afterwards,
                // still reaches the inserted item because it is the same object.
                LogStorageList.Insert(0, model);
                model.AllContent = LogContent;
                LogContent = "";
                model = new LogStorageViewModel();
            }
        }
        private void ReadText(string path)
        {
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                using (StreamReader read = new StreamReader(fs))
                {
                    LogContent = "";
                    string lineData;
                    var model = new LogStorageViewModel();
                    int index = 0;
                    while ((lineData = read.ReadLine()) != null)
                    {
                        index++;
                        var last = lineData.Split(':');
                        if (index == 1)
                        {
                            // The first line becomes LogTime only when it is not itself a
                            // separator line.
                            if(!Regex.IsMatch(lineData, patten))
                            {
                                model.LogTime = last[1];
                            }
                        }
                        if (index == 2)
                        {
                            model.LogType = last[1];
                        }
                        else if (index == 3)
                        {
                            model.ComputerInfo = last[1];
                        }
                        else if (index == 4)
                        {
                            model.ProcessInfo = last[1];
                        }
                        else if (index == 5)
                        {
                            model.ThreadInfo = last[1];
                        }
                        else if (index == 6)
                        {
                            model.MyProperty = last[1];
                        }
                        else if (index == 7)
                        {
                            model.StackTrace = last[1];
                        }
                        else if (index == 8)
                        {
                            model.CallSite = last[1];
                        }
                        // An ordinary line is appended to the record's text. A separator line
                        // closes the record, restarts the line count and inserts the record at the
                        // front of both lists.
                        if (!Regex.IsMatch(lineData, patten))
                        {
                            LogContent += lineData + "\n";
                            continue;
                        }
                        index = 0;
                        LogContentList.Insert(0, LogContent);
                        LogStorageList.Insert(0, model);
                        model.AllContent = LogContent;
                        LogContent = "";
                        model = new LogStorageViewModel();
                    }
                    // Records are inserted at the front, so the last items are the first record
                    // closed in the file, and those are removed.
                    LogContentList.RemoveAt(LogContentList.Count - 1);
                    LogStorageList.RemoveAt(LogStorageList.Count - 1);
                }
            }
        }
    }

}
