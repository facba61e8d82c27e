using DalteRix.Models;
using DalteRix.ViewModels;
using Livet.Messaging;
using Livet.Messaging.Windows;
using Xunit;

namespace DalteRix.Tests
{
    public class DetailWindowViewModelTests
    {
        private readonly MainWindowViewModel main = new MainWindowViewModel();

        /// <summary>Opens the settings of a unit in the live list, as the settings window does.</summary>
        private DetailWindowViewModel Edit(string ip, bool isAuto)
        {
            main.DeviceList.ChgList("LORVEVEX-CHG3N", ip, isAuto, 3);
            DetailWindowViewModel vm = new DetailWindowViewModel(main.DeviceList.SearchList(ip), main);
            vm.Initialize();
            return vm;
        }

        [Fact]
        public void StaticModeAppliesOnlyAChangedValidAddress()
        {
            DetailWindowViewModel vm = Edit("192.168.0.10", false);
            Assert.Equal(("LORVEVEX-CHG3N", "192.168.0.10", false, 3, "Static"), (vm.ModelName, vm.IpAdr, vm.IsAuto, vm.IDnum, vm.ModeStr));
            Assert.False(vm.ApplyCommand.CanExecute(null));

            vm.IpAdr = "192.168.0.255";
            Assert.Equal(1, vm.ValiThick);
            Assert.False(vm.ApplyCommand.CanExecute(null));

            vm.IpAdr = "192.168.0.20";
            Assert.Equal(0, vm.ValiThick);
            Assert.True(vm.ApplyCommand.CanExecute(null));
        }

        [Fact]
        public void AutoModeAppliesAnyChange()
        {
            DetailWindowViewModel vm = Edit("169.254.1.2", true);
            Assert.False(vm.ApplyCommand.CanExecute(null));

            vm.IpAdr = "169.254.255.255";
            Assert.True(vm.ApplyCommand.CanExecute(null));
        }

        [Fact]
        public void CancelRestoresTheRowAndClosesTheWindow()
        {
            DetailWindowViewModel vm = Edit("192.168.0.10", false);
            RowMember row = main.DeviceList.SearchList("192.168.0.10");
            Assert.True(row.IsEditNow);
            InteractionMessage raised = null;
            vm.Messenger.Raised += message => raised = message;

            vm.IpAdr = "192.168.0.20";
            vm.IDnum = 8;
            vm.IsAuto = true;
            vm.CancelCommand.Execute(null);

            Assert.Equal(("192.168.0.10", false, 3, "255.255.255.0"), (vm.IpAdr, vm.IsAuto, vm.IDnum, vm.Subnet));
            Assert.False(row.IsEditNow);
            Assert.Equal(WindowAction.Close, Assert.IsType<WindowActionMessage>(raised).Action);
        }

        [Fact]
        public void RemoveTakesTheRowOutOfTheList()
        {
            DetailWindowViewModel vm = Edit("192.168.0.10", false);

            vm.RemoveCommand.Execute(null);

            Assert.Empty(main.DeviceList.ObserCollectList);
        }
    }
}
