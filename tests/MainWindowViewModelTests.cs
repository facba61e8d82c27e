using DalteRix.Models;
using DalteRix.ViewModels;
using System.Linq;
using Xunit;

namespace DalteRix.Tests
{
    public class MainWindowViewModelTests
    {
        private static RowMember Found(string name, string ip, bool isAuto, int id)
        {
            return new RowMember(null) { Name = name, IpAdr = ip, IsAuto = isAuto, idNumber = id };
        }

        [Fact]
        public void MergeShowsFoundUnitsSparesEditedOnesAndDropsLostOnesOnThe19th()
        {
            MainWindowViewModel vm = new MainWindowViewModel();
            var found = BackGroundThread.mBackGroundList;
            found.Clear();
            found.Add(Found("LORVEVEX-A", "192.168.0.10", false, 3));
            found.Add(Found("ATUC-B", "169.254.1.2", true, 7));

            vm.MergeBackList();

            var rows = vm.DeviceList.ObserCollectList;
            Assert.Equal(2, rows.Count);
            RowMember a = rows.Single(r => r.IpAdr == "192.168.0.10");
            Assert.Equal(("LORVEVEX-A", false, 3), (a.Name, a.IsAuto, a.idNumber));
            RowMember b = rows.Single(r => r.IpAdr == "169.254.1.2");
            Assert.Equal(("ATUC-B", true, 7), (b.Name, b.IsAuto, b.idNumber));

            a.IsEditNow = true;
            found[0] = Found("LORVEVEX-X", "192.168.0.10", true, 9);
            vm.MergeBackList();
            Assert.Equal(("LORVEVEX-A", false, 3), (a.Name, a.IsAuto, a.idNumber));

            found.RemoveAt(1);
            for (int merge = 1; merge < 19; merge++)
            {
                vm.MergeBackList();
                Assert.Contains(b, rows);
            }
            vm.MergeBackList();
            Assert.DoesNotContain(b, rows);
            Assert.Contains(a, rows);
            found.Clear();
        }
    }
}
