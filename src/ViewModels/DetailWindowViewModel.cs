/*
 * Backs the detail window for one device row. It copies the row's ID, model name, address and mode
 * into editable properties and validates them. On Apply it sends a network-setting command and
 * then a reset command to the device over TCP, writes the new values back to the row and closes
 * the window. Every input setter re-queries ApplyCommand, and CanApply compares the inputs against
 * the row and against the subnet and gateway captured at construction. The model name decides
 * which buttons stay enabled and which command variants are sent. A change of network segment
 * after Apply leads to an offer to open the network control panel.
 */
using DalteRix.Models;
using Livet;
using System;
using System.Net;
using System.Windows;
using Livet.EventListeners.WeakEvents;
using Livet.Commands;
using Livet.Messaging;
using Livet.Messaging.Windows;

namespace DalteRix.ViewModels
{
	public sealed class DetailWindowViewModel : ViewModel
	{
        #region 【表示変更されるユーザープロパティ】
        /// <summary>
        /// Shared TCP port used by both Apply and Identifty; each opens it to the row's stored
        /// address before sending.
        /// </summary>
        public PortModel TcpPort = new PortModel();
		#endregion

		#region コンストラクタ
		public DetailWindowViewModel(RowMember member, MainWindowViewModel parent)
		{
            m_member = member;
            m_VMparent = parent;
            m_member.IsEditNow = false;
            SettingBtnIsEnable = true;
            IdenBtnIsEnable = true;
            IsResetBlink = false;
            InitializeInput();

            // 親メソッドのイベント購読
            m_weak = new PropertyChangedWeakEventListener(
                member,
                (o, e) =>
                {
                    // イベント発生時、ビューに通知
                    RaisePropertyChanged(e.PropertyName);
                    if (e.PropertyName == "IpAdr")
                    {
                        RaisePropertyChanged("IpAdr");
                    }
                });
            // Added to CompositeDisposable so the listener is released when the view model is
            // disposed.
            this.CompositeDisposable.Add(m_weak);

            // サブネットプロパティに初期値を設定
            if (0 <= IpAdr.IndexOf("169.254"))
            {
                Subnet = "255.255.0.0";
                Gateway = "169.254.0.1";
            }
            else
            {
                Subnet = "255.255.255.0";
                Gateway = "192.168.0.1";
            }
            // 変更有無チェック用に初期値を保持
            m_orgSubnet = Subnet;
            m_orgGateway = Gateway;
        }

        /// <summary>
        /// Marks the row as being edited and clears its reset flag; exceptions are only logged.
        /// </summary>
        public void Initialize()
        {
            try
            {
                Log.GetInstance().Out(
                string.Format("User PUSH [setting] [{0}]", m_member.IpAdr),
                Log.Level.Info);
                m_member.IsEditNow = true;
                m_member.IsResetNow = false;
                // The setters run by the constructor have already set IsDatChg and may have set
                // ValiThick, so both are reset here and the window opens as unchanged.
                IsDatChg = false;
                IsResetBlink = false;
                ValiThick = 0;
            }
            catch (System.Exception ex)
            {
                Log.GetInstance().Out(ex.Message, Log.Level.Error);
            }
        }
		#endregion

        RowMember m_member;
        MainWindowViewModel m_VMparent;
        string m_orgSubnet;
        string m_orgGateway;

        /// <summary>
        /// Forwards every property change of the row under the same name, so bindings here to
        /// matching names refresh too.
        /// </summary>
        private PropertyChangedWeakEventListener m_weak;

        #region RemoveCommand
        private ViewModelCommand m_removeCommand;

        public System.Windows.Input.ICommand RemoveCommand
        {
            get
            {
                // Created on first access and reused. It only asks the row to remove itself from
                // the main collection; the window is not closed here.
                if (m_removeCommand == null)
                    m_removeCommand = new ViewModelCommand(
                        () =>
                        {
                            m_member.RemoveThisFromMainCollection();
                        });
                return m_removeCommand;
            }
        }
        #endregion RemoveCommand

        /// <summary>
        /// Only writes a debug log entry; the device-side identify work is in Identifty.
        /// </summary>
        public void IdetifyCommand()
        {
            try
            {
                Log.GetInstance().Out(
                    string.Format("Detail VM IdetifyCommand Start[{0}]", m_member.IpAdr),
                    Log.Level.Debug);
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message);
                Log.GetInstance().Out(
                    string.Format("IdetifyCommand() Exception[{0}]", ex.Message),
                    Log.Level.Debug);
            }
        }

        #region mprpModelName変更通知プロパティ

        private string _Name;

        public string ModelName
        {
            get
            { return _Name; }
            set
            {
                _Name = value;
                RaisePropertyChanged("ModelName");
                ApplyCommand.RaiseCanExecuteChanged();
                // A name without "LORVEVEX-CHG3N" disables the settings button. This setter never
                // re-enables it.
                if (_Name.IndexOf("LORVEVEX-CHG3N") < 0)
                {
                    // ATWしかモデル名変更対象外
                    SettingBtnIsEnable = false;
                }
                // A name containing "ATUC" disables the identify button; a later IsResetBlink
                // change overwrites both button flags.
                if (0 <= _Name.IndexOf("ATUC"))
                {
                    // netwコマンドのため、ATWATUCだけ変更対象
                    IdenBtnIsEnable = false;
                }
             }
        }
        #endregion

        #region mprpipadr変更通知プロパティ

        private string _IpAdr;

        public string IpAdr
        {
            get
            { return _IpAdr; }
            set
            { 
                _IpAdr = value;
                RaisePropertyChanged("IpAdr");

               // Validation reads the current Subnet. During construction InitializeInput sets
               // IpAdr before IsAuto assigns a subnet, so the later Subnet assignments repeat this
               // check.
               if (!_IpAdr.CheckIp(this.Subnet))
                {
                    // ValiThick 1 marks the address as invalid for the current subnet. CanApply
                    // refuses this only in Static mode.
                    ValiThick = 1;
                }
                else
                {
                    ValiThick = 0;
                }
                ApplyCommand.RaiseCanExecuteChanged();
                // Any assignment, even of the same value, flags the data as changed.
                IsDatChg = true;
            }
        }
        #endregion

        #region サブネット 変更通知プロパティ

        private string _subnet;

        public string Subnet
        {
            get
            { return _subnet; }
            set
            {
                _subnet = value;
                RaisePropertyChanged("Subnet");

                // Changing the subnet re-validates the current address against it, keeping
                // ValiThick in step with the latest address and subnet pair.
                if (!IpAdr.CheckIp(_subnet))
                {
                    ValiThick = 1;
                }
                else
                {
                    ValiThick = 0;
                }
                ApplyCommand.RaiseCanExecuteChanged();
                IsDatChg = true;
            }
        }
        #endregion

        #region ゲートウェイ 変更通知プロパティ

        private string _Gateway;

        public string Gateway
        {
            get
            { return _Gateway; }
            set
            { 
                _Gateway = value;
                RaisePropertyChanged("Gateway");
                // The gateway has no validation; it affects CanApply only through IsChgData.
                ApplyCommand.RaiseCanExecuteChanged();
                IsDatChg = true;
            }
        }
        #endregion

        #region Use metro効果ボタン変更通知プロパティ

        private bool _IsResetBlink;

        public bool IsResetBlink
        {
            get
            { return _IsResetBlink; }
            set
            { 
                // Equal values return early, so the button flags and CanIdentifty are re-evaluated
                // only on a real change.
                if (_IsResetBlink == value)
                    return;
                _IsResetBlink = value;
                RaisePropertyChanged("IsResetBlink");
                // コマンドの可否を制御したフラグ変化を通知
                IdentiftyCommand.RaiseCanExecuteChanged();
                // While a reset is pending both buttons are disabled, and clearing it enables
                // both, overriding what the ModelName setter decided.
                SettingBtnIsEnable = !_IsResetBlink;
                IdenBtnIsEnable = !_IsResetBlink;
            }
        }
        #endregion

        #region m_SettingBtnIsEnable変更通知プロパティ

        private bool _SettingBtnIsEnable;

        public bool SettingBtnIsEnable
        {
            get
            { return _SettingBtnIsEnable; }
            set
            { 
                if (_SettingBtnIsEnable == value)
                    return;
                _SettingBtnIsEnable = value;
                RaisePropertyChanged("SettingBtnIsEnable");
            }
        }
        #endregion

        #region mprpIdenBtnIsEnable変更通知プロパティ

        private bool _IdenBtnIsEnable;

        public bool IdenBtnIsEnable
        {
            get
            { return _IdenBtnIsEnable; }
            set
            { 
                if (_IdenBtnIsEnable == value)
                    return;
                _IdenBtnIsEnable = value;
                RaisePropertyChanged("IdenBtnIsEnable");
            }
        }
        #endregion

        #region toggleスイッチ変更通知プロパティ

        private bool _IsAuto;

        public bool IsAuto
        {
            get
            { return _IsAuto; }
            set
            { 
                _IsAuto = value;
                // スイッチがONならIpアドレス取得をAUTO
                if (_IsAuto)
                {
                    Subnet = "255.255.0.0";
                    Gateway = "169.254.0.1";
                    ModeStr = "Auto";
                }
                else
                {
                    Subnet = "255.255.255.0";
                    Gateway = "192.168.0.1";
                    ModeStr = "Static";
                }
                RaisePropertyChanged("IsAuto");
                ApplyCommand.RaiseCanExecuteChanged();
                IsDatChg = true;
                // Reads _Name, so ModelName has to be set first, as InitializeInput does. A name
                // without "LORVEVEX" replaces the Auto or Static text with "Unknown" after that
                // text was already raised.
                if (_Name.IndexOf("LORVEVEX") < 0)
                {
                    // ATW系以外は対象外
                    ModeStr = "Unknown";
                }
            }
        }
        #endregion IsAuto

        #region Validation

        private int _IpAdrVali;

        /// <summary>
        /// 0 means the address passed CheckIp for the subnet and 1 means it did not. Only the IpAdr
        /// and Subnet setters and Initialize write it.
        /// </summary>
        public int ValiThick
        {
            get
            { return _IpAdrVali; }
            set
            {
                if (_IpAdrVali == value)
                    return;
                _IpAdrVali = value;
                RaisePropertyChanged("ValiThick");
            }
        }
        #endregion

        #region Mode変更通知プロパティ

        private string _ModeStr;

        public string ModeStr
        {
            get
            { return _ModeStr; }
            set
            {
                _ModeStr = value;
                RaisePropertyChanged("ModeStr");
            }
        }
        #endregion
        #region ID変更通知プロパティ

        private int _IDnum;

        public int IDnum
        {
            get
            { return _IDnum; }
            set
            {
                // Like the other inputs, every assignment marks the data changed and re-queries
                // CanApply.
                _IDnum = value;
                RaisePropertyChanged("IDnum");
                ApplyCommand.RaiseCanExecuteChanged();
                IsDatChg = true;
            }
        }
        #endregion

		#region mprpIsDatChg变更通知プロパティ
		bool m_IsDatChg;

		public bool IsDatChg
		{
			get
			{ return m_IsDatChg; }
			set
			{ 
				// Returns early on equal values. CanApply decides from IsChgData and never reads
				// this flag, so here the flag only triggers the re-query.
				if (m_IsDatChg == value)
					return;
				m_IsDatChg = value;
				RaisePropertyChanged("IsDatChg");
				// コマンドの可否を制御したフラグ変化を通知
				ApplyCommand.RaiseCanExecuteChanged();
			}
		}
		#endregion

		/// <summary>
		/// Copies the row into the inputs in a fixed order: ModelName before IsAuto because the
		/// IsAuto setter reads the name, and IsAuto after IpAdr so its subnet change re-validates
		/// the loaded address. Also used to roll back on Cancel and to reload after Apply.
		/// </summary>
		private void InitializeInput()
		{
            // 表示変更されるユーザープロパティにパラメータから情報を展開            
            IDnum = m_member.idNumber;
            ModelName = m_member.Name;
            IpAdr = m_member.IpAdr;
		    IsAuto = m_member.IsAuto;
		    IsResetBlink = m_member.IsResetNow;
		}


        //------------------------------------------------------------
        // セグメント変更有無チェック
        //------------------------------------------------------------
        private bool ChkSegment(string aOldIp, string aNewIp)
        {
            try
            {
                IPAddress ipOld = IPAddress.Parse(aOldIp);
                IPAddress ipNew = IPAddress.Parse(aNewIp);
                byte[] ipOByte = ipOld.GetAddressBytes();
                byte[] ipNByte = ipNew.GetAddressBytes();

                if (0 <= aOldIp.IndexOf("169.254."))
                {
                    // 変更先も169.254セグメントならfalseを戻す
                    if (0 <= aNewIp.IndexOf("169.254."))
                    {
                        return false;
                    }
                }
                else if (ipOByte[0] == ipNByte[0] && ipOByte[1] == ipNByte[1] && ipOByte[2] == ipNByte[2])
                {
                    return false;
                }
                // 上記以外はセグメント変更を促す
                Log.GetInstance().Out(
                    string.Format("セグメント変更あり[{0}]→[{1}]", aOldIp, aNewIp),
                    Log.Level.Debug);

                return true;
            }
            catch (System.Exception ex)
            {
                string emsg = string.Format("ChkSegment Error[{0}]", ex.Message);
                Log.GetInstance().Out(emsg, Log.Level.Error);
                return false;
            }
        }
        //------------------------------------------------------------
        // コマンドでコントロールパネルを開く
        //------------------------------------------------------------
        private void OpenControlPanel()
        {
            // Asks first; Result is preset to No, and only a result other than No opens ncpa.cpl.
            // WaitForExit blocks the calling thread until that process ends, and its exit code is
            // only logged.
            try
            {
                var dlg = new emanual.Wpf.Utility.MessageBoxEx()
                {
                    Message = "Change network segmentation?",
                    Owner = App.Current.MainWindow,
                    Button = MessageBoxButton.YesNo,
                    Image = MessageBoxImage.Question,
                    Result = MessageBoxResult.No
                };
                dlg.ShowDialog();
                if (dlg.Result == MessageBoxResult.No)
                {
                    return;
                }
                var p = System.Diagnostics.Process.Start("ncpa.cpl");
                p.WaitForExit();
                Log.GetInstance().Out(string.Format("OpenControlPanel 終了コード[{0}]", p.ExitCode), Log.Level.Debug);

            }
            catch (System.Exception ex)
            {
                string emsg = string.Format("OpenControlPanel Error[{0}]", ex.Message);
                Log.GetInstance().Out(emsg, Log.Level.Error);
            }
        }
        //------------------------------------------------------------
        // 変更有無チェック
        //------------------------------------------------------------
        private bool IsChgData()
        {
            // Compares the inputs with the row, and subnet and gateway with the values captured at
            // the end of the constructor, since the row holds neither; the first difference
            // returns true.
            if (IDnum != m_member.idNumber)
            {
                return true;
            }
            if (ModelName != m_member.Name)
            {
                return true;
            }
            if (IpAdr != m_member.IpAdr)
            {
                return true;
            }
            if (IsAuto != m_member.IsAuto)
            {
                return true;
            }
            if (Subnet != m_orgSubnet || Gateway != m_orgGateway)
            {
                return true;
            }
            return false;
        }
        #region CancelCommand
        private ViewModelCommand m_cancelCommand;

        public System.Windows.Input.ICommand CancelCommand
        {
            get
            {
                if (m_cancelCommand == null)
                    m_cancelCommand = new ViewModelCommand(
                        () =>
                        {
                            // InitializeInput copies the row back into the inputs before closing,
                            // so nothing edited here reaches the row.
                            Log.GetInstance().Out(
                                string.Format("User PUSH [cansel] rollback[{0}]→[{1}]", IpAdr, m_member.IpAdr),
                                Log.Level.Info);
                            InitializeInput();
                            m_member.IsEditNow = false;
                            Messenger.Raise(
                                new WindowActionMessage(WindowAction.Close, "Close")
                            );
                        });
                return m_cancelCommand;
            }
        }
        #endregion CancelCommand

        #region ApplyCommand

        private ListenerCommand<string> _ApplyCommand;

        public ListenerCommand<string> ApplyCommand
        {
            get
            {
                // Created lazily; the property setters call RaiseCanExecuteChanged on it, which
                // also creates it on first use.
                if (_ApplyCommand == null)
                {
                    _ApplyCommand = new ListenerCommand<string>(Apply, CanApply);
                }
                return _ApplyCommand;
            }
        }

        /// <summary>
        /// Needs a change first. Auto mode skips address validation, while Static mode also needs
        /// ValiThick 0; for example, a Static address that CheckIp rejects under the current subnet
        /// sets ValiThick 1 and disables Apply.
        /// </summary>
        public bool CanApply()
        {
            // 変更有が必要
            if (!IsChgData())
            {
                return false;
            }
            // INPUT正常を付加条件
            if (IsAuto)
            {
                return true;
            }
            if (ValiThick != 0)
            {
                return false;
            }
            return true;
        }
        public void Apply(string parameter)
        {
            Log.GetInstance().Out(
                string.Format("User PUSH [APPLAY] [{0}]→[{1}]", m_member.IpAdr, IpAdr),
                Log.Level.Info);
            // ret stays false on every failure path, so the control-panel offer follows only a
            // successful send.
            bool ret = false;
            // Reassigning IpAdr through its setter re-validates it and marks the data changed
            // before it goes into the command.
            try
            {
                // 先頭ゼロ抑止 
                IpAdr = IpAdr.IpZeroSuppress();
                // The connection targets the row's stored address, not the edited IpAdr.
                if (TcpPort.Open(
                    m_member.IpAdr,
                    DalteRix.Properties.Settings.Default.Port,
                    DalteRix.Properties.Settings.Default.SockTimeOut))
                {
                    // Placeholders are replaced below: mode 0 for Auto and 1 for Static, then
                    // address, subnet, gateway and device ID.
                    string netw_cmd = "snetw S 0000 00 NC NUMBER_MODE,STRING_IP,STRING_SUBNET,STRING_GATEWAY,,,,,,,,,,,,,NUMBER_DEVID \r";
                    if (IsAuto)
                    {
                        netw_cmd = netw_cmd.Replace("NUMBER_MODE", "0");
                    }
                    else
                    {
                        netw_cmd = netw_cmd.Replace("NUMBER_MODE", "1");
                    }
                    netw_cmd = netw_cmd.Replace("STRING_IP", IpAdr);
                    netw_cmd = netw_cmd.Replace("STRING_SUBNET", Subnet);
                    netw_cmd = netw_cmd.Replace("STRING_GATEWAY", Gateway);
                    netw_cmd = netw_cmd.Replace("NUMBER_DEVID", IDnum.ToString());
                    // CHG3Nはパラメータの個数が違う
                    if (0 <= m_member.Name.IndexOf("CHG3N"))
                    {
                        // For names containing "CHG3N" the run of empty fields gets one more
                        // comma, shifting the device ID one field later.
                        netw_cmd = netw_cmd.Replace(",,,,,,,,,,,,,", ",,,,,,,,,,,,,,");
                    }
                    if (TcpPort.SyncSend(netw_cmd))
                    {
                        Log.GetInstance().Out(
                            string.Format("IP change OK. [RESET] send start [{0}]→[{1}]", m_member.IpAdr, IpAdr),
                             Log.Level.Info);
                        // A failed reset is reported but does not stop the row from being updated
                        // below.
                        string reset_cmd = "rrbot S 0000 00 NC \r";
                        if (!TcpPort.SyncSend(reset_cmd))
                        {
                            string emsg = string.Format("{0}", TcpPort.RecvStr);
                            Log.GetInstance().Out(emsg, Log.Level.Error);
                            MessageBox.Show(emsg, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                        }
                        // ローカルエリア自動取得に変更しているなら過去IPをクリアとフラグオン
                        if (IsAuto && !m_member.IsAuto)
                        {
                            // Static to Auto clears the address and offers the control panel
                            // without a segment check.
                            Log.GetInstance().Out(
                                "Static→Auto change. cleared IP.",
                             Log.Level.Info);
                            IpAdr = "";
                            ret = true;
                        }
                        else
                        {
                            // Must run before m_member.IpAdr is overwritten below, since it
                            // compares the row's old address with the new one.
                            ret = ChkSegment(m_member.IpAdr, IpAdr);
                        }
                        // Setting IsResetBlink disables both buttons and Identify. The flag is
                        // then stored on the row, and InitializeInput reloads the inputs from the
                        // updated row.
                        IsResetBlink = true;
                        m_member.Name = ModelName;
                        m_member.IpAdr = IpAdr;
                        m_member.IsAuto = IsAuto;
                        m_member.idNumber = IDnum;
                        m_member.IsResetNow = IsResetBlink;
                        InitializeInput();
                        // 新規ならエレメントを挿入
                        if (!m_member.IsIncludedInMainCollection())
                        {
                            // A row not yet in the main collection is added only after a
                            // successful send.
                            m_member.AddThisToMainCollection();
                        }
                    }
                    else
                    {
                        string emsg = string.Format("[{0}]", TcpPort.RecvStr);
                        Log.GetInstance().Out(emsg, Log.Level.Error);
                        MessageBox.Show(emsg, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                    TcpPort.Close();
                    // Recorded whenever the connection opened, whether or not the send succeeded.
                    BackGroundThread.LastUserChgTime = DateTime.Now;
                }
                else
                {
                    string emsg = string.Format("Connnect ERROR [{0}]", m_member.IpAdr);
                    Log.GetInstance().Out(emsg, Log.Level.Error);
                    MessageBox.Show(emsg, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
            catch (System.Exception ex)
            {
                string emsg = string.Format("Error[{0}]", ex.Message);
                Log.GetInstance().Out(emsg, Log.Level.Error);
                MessageBox.Show(emsg, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            // Runs on every path, including errors, so the row leaves edit mode and the close
            // message is raised.
            m_member.IsEditNow = false;
            // 終了
            Messenger.Raise(
                new WindowActionMessage(WindowAction.Close, "Close")
            );
            // Raised after the close message, so the question comes once the detail window has
            // been asked to close.
            if (ret)
            {
                // セグメントが変わるならコントロールパネルを開くか確認する
                OpenControlPanel();
            }
        }

        #endregion  ApplyCommand

		#region IdentiftyCommand
		private ListenerCommand<string> _IdentiftyCommand;

		public ListenerCommand<string> IdentiftyCommand
		{
			get
			{
				if (_IdentiftyCommand == null)
				{
					// CanIdentifty is re-queried from the IsResetBlink setter, the only place that
					// changes what it reads.
					_IdentiftyCommand = new ListenerCommand<string>(Identifty, CanIdentifty);
				}
				return _IdentiftyCommand;
			}
		}

        public bool CanIdentifty()
        {
            // 設定ボタン非活性の間は出来ない
            return !IsResetBlink;
        }
		public void Identifty(string parameter)
		{
            Log.GetInstance().Out(
                string.Format("User PUSH [Identify] [{0}][{1}]", m_member.IpAdr, m_member.Name),
                Log.Level.Info);
            try
            {
                if (TcpPort.Open(
                    m_member.IpAdr,
                    DalteRix.Properties.Settings.Default.Port,
                    DalteRix.Properties.Settings.Default.SockTimeOut))
                {
                    // モデル固有の識別コマンド出力
                    string iden_cmd = "rdflp S 0000 00 NC ,1 \r";
                    // CHG3NはSIDのみ
                    if (0 <= m_member.Name.IndexOf("CHG3N"))
                    {
                        // Names containing "CHG3N" get the three-argument form instead of the
                        // default single argument.
                        iden_cmd = "rdflp S 0000 00 NC 1,1,1 \r";
                    }
                    // A failed send shows the device's reply text; the port is closed after either
                    // result.
                    if (!TcpPort.SyncSend(iden_cmd))
                    {
                        string emsg = string.Format("{0}", TcpPort.RecvStr);
                        Log.GetInstance().Out(emsg, Log.Level.Error);
                        MessageBox.Show(emsg, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                    TcpPort.Close();
                }
                else
                {
                    string emsg = string.Format("ConnectError[{0}]", m_member.IpAdr);
                    Log.GetInstance().Out(emsg, Log.Level.Error);
                    MessageBox.Show(emsg, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                }

            }
            catch (System.Exception ex)
            {
                string emsg = string.Format("[{0}]", ex.Message);
                Log.GetInstance().Out(emsg, Log.Level.Error);
                MessageBox.Show(emsg, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }
		#endregion
    }
}
