/*
 * Checks four helpers: BoundedCache's least-recently-used eviction, a single Utils.Monitor
 * callback for a burst of file writes, UpdateSetting on a Bindable view model, and the one Reset
 * event of ObservableRangeCollection's range methods.
 */
using Portals.Model;
using Portals.Utils;
using System.Collections.Specialized;
using System.IO;
using System.Threading;
using Xunit;

namespace Portals.Tests
{
    public class UtilsTests
    {
        [Fact]
        public void BoundedCacheDropsTheLeastRecentlyUsedEntry()
        {
            var cache = new BoundedCache<string, int>(2);
            cache.Add(".txt", 1);
            cache.Add(".pdf", 2);
            // Reading .txt marks it as recently used, so with capacity 2, adding .png must evict
            // the untouched .pdf and keep .txt with its value 1.
            Assert.True(cache.TryGetValue(".txt", out _));

            cache.Add(".png", 3);

            Assert.False(cache.TryGetValue(".pdf", out _));
            Assert.True(cache.TryGetValue(".txt", out var txt));
            Assert.Equal(1, txt);
            Assert.True(cache.TryGetValue(".png", out _));
        }

        [Fact]
        public void MonitorCallsBackOnceForABurstOfChanges()
        {
            string folder = Directory.CreateTempSubdirectory().FullName;
            int calls = 0;
            using var monitor = new Utils.Monitor(folder, () => Interlocked.Increment(ref calls));

            for (int i = 0; i < 5; i++)
            {
                File.WriteAllText(Path.Combine(folder, $"file{i}.txt"), "x");
            }

            // The callback runs on another thread, hence Interlocked and Volatile. After the first
            // call, the extra two seconds give any further callbacks time to arrive, so a count of
            // one means something.
            SpinWait.SpinUntil(() => Volatile.Read(ref calls) > 0, 10000);
            Thread.Sleep(2000);
            Assert.Equal(1, Volatile.Read(ref calls));
        }

        private class FolderSettingViewModel : Bindable
        {
            /// <summary>
            /// The setting starts as null, so the first assignment checks that UpdateSetting stores
            /// a value over null.
            /// </summary>
            public Setting<string> Folder { get; } = new Setting<string>("folder", null);
            public string FolderPath { get => Folder.Value; set => UpdateSetting(Folder, value); }
        }

        [Fact]
        public void UpdateSettingStoresAValueOverNullAndNotifiesOnlyOnChange()
        {
            var viewModel = new FolderSettingViewModel();
            int notifications = 0;
            viewModel.PropertyChanged += (s, e) =>
            {
                notifications++;
                Assert.Equal(nameof(FolderSettingViewModel.FolderPath), e.PropertyName);
            };

            viewModel.FolderPath = "C:\\Users";
            // Assigning the same value twice must raise PropertyChanged once, named FolderPath,
            // the property that called UpdateSetting.
            viewModel.FolderPath = "C:\\Users";

            Assert.Equal("C:\\Users", viewModel.Folder.Value);
            Assert.Equal(1, notifications);
        }

        [Fact]
        public void AddRangeAndReplaceRangeRaiseOneResetEach()
        {
            var collection = new ObservableRangeCollection<int> { 1 };
            int events = 0;
            collection.CollectionChanged += (s, e) =>
            {
                events++;
                Assert.Equal(NotifyCollectionChangedAction.Reset, e.Action);
            };

            collection.AddRange(new[] { 2, 3, 4 });

            Assert.Equal(1, events);
            Assert.Equal(new[] { 1, 2, 3, 4 }, collection);

            // ReplaceRange drops the existing items, and its single Reset brings the event count
            // to 2.
            collection.ReplaceRange(new[] { 5, 6 });

            Assert.Equal(2, events);
            Assert.Equal(new[] { 5, 6 }, collection);
        }
    }
}
