using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Common;
using Entity;

namespace Client
{
    /// <summary>
    /// 名目设置：单位、备注
    /// </summary>
    public partial class AddNounForm : Form
    {
        public AddNounForm()
        {
            InitializeComponent();
        }

        public NounUsageType NounUsageType { get; set; }

        private void AddNounForm_Load(object sender, EventArgs e)
        {
            Text = NounUsageType.ToString();
            List<MyNoun> nouns = EntityHelper.CreateHelper().FindNounList(new MyNounFilter
            {
                NounTypes = new List<NounType> { NounType.单位, NounType.备注 }
            }, null).Return;
            nouns.DoItem(noun => (noun.NounType == NounType.单位 ? lstUnits : lstRemarks).Items.Add(noun));
        }

        public string[] GetListUnits()
        {
            return lstUnits.Items.Cast<MyNoun>().Select(noun => noun.Name).ToArray();
        }

        public string[] GetListRemarks()
        {
            return lstRemarks.Items.Cast<MyNoun>().Select(noun => noun.Name).ToArray();
        }

        internal static void AddNoun(TextBox textBox, ListBox listBox, NounType nounType)
        {
            string name = textBox.Text.Trim();
            if (name.Length == 0)
            {
                MyMessageBox.ShowError("请输入" + nounType + "名称");
                textBox.Focus();
                return;
            }
            if (listBox.Items.Cast<MyNoun>().Any(noun => noun.Name == name))
            {
                MyMessageBox.ShowError(nounType + "【" + name + "】已存在");
                textBox.Focus();
                return;
            }
            MyNoun newNoun = new MyNoun { NounType = nounType, Name = name };
            EntityHelper.CreateHelper().SaveNoun(newNoun);
            listBox.Items.Add(newNoun);
            textBox.Clear();
            textBox.Focus();
        }

        internal static void DeleteNoun(ListBox listBox, NounType nounType)
        {
            MyNoun noun = listBox.SelectedItem as MyNoun;
            if (noun == null)
            {
                MyMessageBox.ShowError("请选择要删除的" + nounType);
                return;
            }
            EntityHelper.CreateHelper().DeleteNoun(noun);
            listBox.Items.Remove(noun);
        }

        private void btnAddUnit_Click(object sender, EventArgs e)
        {
            AddNoun(txtUnit, lstUnits, NounType.单位);
        }

        private void btnDeleteUnit_Click(object sender, EventArgs e)
        {
            DeleteNoun(lstUnits, NounType.单位);
        }

        private void btnAddRemark_Click(object sender, EventArgs e)
        {
            AddNoun(txtRemark, lstRemarks, NounType.备注);
        }

        private void btnDeleteRemark_Click(object sender, EventArgs e)
        {
            DeleteNoun(lstRemarks, NounType.备注);
        }
    }
}
