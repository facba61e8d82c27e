/*
 * Keeps a list of devices, one row per IP address, that a UI can bind to; RowMember is a row and
 * ListMain owns the collection. ChgList adds or refreshes a row for each device report.
 * DelMarkStart and DelMarkEnd age the rows out across rounds: DelMarkStart raises every row's
 * DelCounter, ChgList sets it back to 0 for each device seen, and DelMarkEnd removes rows whose
 * counter has passed 18. Rows flagged IsEditNow are neither overwritten nor removed. One shared
 * RollBack row lets a single row's values be saved with Backup and restored with RollBack.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Livet;

namespace DalteRix.Models
{
    public class RowMember : NotificationObject
    {
        /// <summary>
        /// The owning list. When it is null, Backup, RollBack and ClearBlink do nothing; the three
        /// collection methods below dereference it without a check.
        /// </summary>
        ListMain m_parentObserval;

        private String m_name;
        public String Name
        {
            get { return m_name; }
            set
            {
                if (m_name == value)
                    return;
                m_name = value;
                RaisePropertyChanged("Name");
            }
        }
        private String m_ip;
        public String IpAdr
        {
            get { return m_ip; }
            set
            {
                if (m_ip == value)
                    return;
                m_ip = value;
                RaisePropertyChanged("IpAdr");
            }
        }
        private bool m_IsAuto;
        public bool IsAuto
        {
            get { return m_IsAuto; }
            set
            {
                if (m_IsAuto == value) {
                    return;
                }
                m_IsAuto = value;
                RaisePropertyChanged("IsAuto");
            }
        }

        private int m_idNumber;
        public int idNumber
        {
            get { return m_idNumber; }
            set {
                if (m_idNumber == value) {
                    return;
                }
                m_idNumber = value;
                RaisePropertyChanged("idNumber");
            }
        }

        /// <summary>
        /// Number of DelMarkStart rounds since ChgList last reported this device; DelMarkEnd
        /// removes the row once it exceeds 18.
        /// </summary>
        private int m_DelCounter;
        public int DelCounter
        {
            get { return m_DelCounter; }
            set
            {
                if (m_DelCounter == value) {
                    return;
                }
                m_DelCounter = value;
                RaisePropertyChanged("DelCounter");
            }
        }

        /// <summary>
        /// While true, ChgList leaves this row unchanged and DelMarkEnd does not remove it.
        /// </summary>
        private bool m_IsEditNow;
        public bool IsEditNow
        {
            get { return m_IsEditNow; }
            set
            {
                if (m_IsEditNow == value)
                {
                    return;
                }
                m_IsEditNow = value;
                RaisePropertyChanged("IsEditNow");
            }
        }

        private bool m_IsResetNow;
        public bool IsResetNow
        {
            get { return m_IsResetNow; }
            set
            {
                if (m_IsResetNow == value)
                {
                    return;
                }
                m_IsResetNow = value;
                RaisePropertyChanged("IsResetNow");
            }
        }

        public RowMember(ListMain parent)
        {
            m_parentObserval = parent;
        }

        /// <summary>
        /// Writes the backing fields of the parent's shared RollBack row directly, so the saved
        /// copy raises no PropertyChanged. Only one saved state exists per list, so backing up a
        /// second row overwrites the first. DelCounter and IsEditNow are not saved.
        /// </summary>
        public void Backup()
        {
            if (m_parentObserval != null)
            {
                m_parentObserval.RollBack.m_idNumber = this.idNumber;
                m_parentObserval.RollBack.m_ip = this.IpAdr;
                m_parentObserval.RollBack.m_IsAuto = this.IsAuto;
                m_parentObserval.RollBack.m_name = this.Name;
                m_parentObserval.RollBack.m_IsResetNow = this.m_IsResetNow;
            }
        }

        /// <summary>
        /// Restores through the properties, so each value that differs raises PropertyChanged.
        /// IsResetNow is cleared instead of being restored, and DelCounter and IsEditNow keep their
        /// current values.
        /// </summary>
        public void RollBack()
        {
            if (m_parentObserval != null)
            {
                this.idNumber = m_parentObserval.RollBack.m_idNumber;
                this.IpAdr = m_parentObserval.RollBack.m_ip;
                this.IsAuto = m_parentObserval.RollBack.m_IsAuto;
                this.Name = m_parentObserval.RollBack.m_name;
                IsResetNow = false;
            }
        }

        public void ClearBlink()
        {
            if (m_parentObserval != null)
            {
                IsResetNow = false;
            }
        }

        /// <summary>
        /// Uses reference equality, because RowMember does not override Equals.
        /// </summary>
        public bool IsIncludedInMainCollection()
        {
            return (m_parentObserval.ObserCollectList.Contains(this));
        }

        public void AddThisToMainCollection()
        {
            m_parentObserval.ObserCollectList.Add(this);
        }

        public void RemoveThisFromMainCollection()
        {
            m_parentObserval.ObserCollectList.Remove(this);
        }


    }

    public class ListMain : NotificationObject
    {
        /// <summary>
        /// ChgList adds a new row only while the count is below this value, so it stops at 256
        /// rows. AddThisToMainCollection does not check this limit.
        /// </summary>
        public const int  LISTMAX = 256;

        private RowMember m_rollback;
        /// <summary>
        /// Created on first access and then reused by every row's Backup and RollBack.
        /// </summary>
        public RowMember RollBack {
            get {
                if(m_rollback == null) {
                    m_rollback = new RowMember(this);
                }
                return m_rollback;
            }
        }

        private ObservableCollection<RowMember> m_ObserCollectList = new ObservableCollection<RowMember>();
        public ObservableCollection<RowMember> ObserCollectList
        {
            get
            {
                if (m_ObserCollectList == null)
                {
                    m_ObserCollectList = new ObservableCollection<RowMember>();
                }
                return m_ObserCollectList;
            }
        }


        public void ClearList()
        {
            m_ObserCollectList.Clear();

        }
        public void ClearBlink()
        {
            foreach (var item in m_ObserCollectList)
            {
                item.ClearBlink();
            }
        }

        /// <summary>
        /// Matches IpAdr by ordinal, case-sensitive string equality. Returns the first match, or
        /// null when no row has that address.
        /// </summary>
        public RowMember SearchList(String aIP)
        {
            return m_ObserCollectList.FirstOrDefault(x => x.IpAdr == aIP);
        }

        /// <summary>
        /// Returns true when an existing row was refreshed or a new row was added. Returns false
        /// when the matching row is being edited, when the list is full, or when an exception is
        /// caught and logged.
        /// </summary>
        public bool ChgList(String aName, String aIP, bool aIsAuto, int aID)
        {
           
            try
            {
                // The IP address is the key: a report for a known address updates that row and
                // never adds a second one.
                var tmp = m_ObserCollectList.FirstOrDefault(x => x.IpAdr == aIP);
                if (tmp != null)
                {
                    //Now Edit　IPライブリスト更新しない　or　robot多発連続しているとＩＰ消えた
                    if (tmp.IsEditNow == false)
                    {
                        tmp.Name = aName;
                        tmp.IpAdr = aIP;
                        tmp.IsAuto  = aIsAuto;
                        tmp.idNumber = aID;
                        // Reports that the device was seen, which resets its miss count for
                        // DelMarkEnd.
                        tmp.DelCounter = 0;
                        tmp.IsResetNow = false;
                    }
                    else
                    {
                        Log.GetInstance().Out(string.Format("Now Editting Auto ChgList Skip[{0}] IsEdit[{1}]", tmp.IpAdr, tmp.IsEditNow), Log.Level.Debug);
                        return false;
                    }
                }
                else
                {
                    // For example, with 255 rows a new address becomes row 256; the next new
                    // address is logged and rejected.
                    if (m_ObserCollectList.Count < LISTMAX) {
                        RowMember t = new RowMember(this);
                        t.Name = aName;
                        t.IpAdr = aIP;
                        t.IsAuto = aIsAuto;
                        t.idNumber = aID;
                        t.DelCounter = 0;
                        t.IsEditNow = false;
                        t.IsResetNow= false;
                        m_ObserCollectList.Add(t);
                    }
                    else
                    {
                        Log.GetInstance().Out(string.Format("ERROR over 255 Device[{0}]", m_ObserCollectList.Count), Log.Level.Error);
                        return false;
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                Log.GetInstance().Out(string.Format("ChgList Exception[{0}]", e.Message), Log.Level.Error);
                return false;
            }
        }

        /// <summary>
        /// Called at the start of a round. Each row's counter goes up by one, and the following
        /// ChgList calls set it back to 0 for each device still reported.
        /// </summary>
        public void DelMarkStart()
        {
            if (m_ObserCollectList == null)
            {
                return;
            }
            foreach (var item in m_ObserCollectList)
            {
                item.DelCounter++;
                item.IsResetNow = false;
            }
        }
        /// <summary>
        /// Called at the end of a round. It removes rows that were not reported in 19 consecutive
        /// rounds.
        /// </summary>
        public void DelMarkEnd()
        {
            try
            {
                if (m_ObserCollectList == null)
                {
                    return;
                }

                //一度リストに移し、アップデート中は対象からはずす事でコレクション操作中の例外回避
                List<RowMember> lm = new List<RowMember>();
                foreach (var item in m_ObserCollectList)
                {
                    // The counter must exceed 18. A row missed in every round has DelCounter 19 at
                    // the end of its 19th round, and is removed then.
                    if (18 < item.DelCounter)
                    {
                        lm.Add(item);
                    }
                }

                foreach (var item in lm)
                {
                    // A row being edited stays in the list and keeps its counter, so it is checked
                    // again in every later round.
                    if (item.IsEditNow == false)
                    {
                        m_ObserCollectList.Remove(item);
                    }
                    else
                    {
                        Log.GetInstance().Out(string.Format("editing [{0}] but WindowsSearchAPI do not find this IP", item.IpAdr), Log.Level.Info);
                    }
                }
            }
            catch (Exception e)
            {
                Log.GetInstance().Out(string.Format("DelMarkEnd Exception[{0}]", e.Message), Log.Level.Error);
            }
        }

    }

}
