using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Common;
using Entity;

namespace Client
{
    /// <summary>
    /// 产品设置
    /// </summary>
    public partial class AddGoodsForm : Form
    {
        public AddGoodsForm()
        {
            InitializeComponent();
        }

        private void AddGoodsForm_Load(object sender, EventArgs e)
        {
            EntityHelper.CreateHelper().FindNounList(new MyNounFilter
            {
                NounTypes = new List<NounType> { NounType.产品 }
            }, null).Return.DoItem(noun => lstGoods.Items.Add(noun));
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            string name = txtGoods.Text.Trim();
            if (name.Length == 0)
            {
                MyMessageBox.ShowError("请输入产品名称");
                txtGoods.Focus();
                return;
            }
            if (lstGoods.Items.Cast<MyNoun>().Any(noun => noun.Name == name))
            {
                MyMessageBox.ShowError("产品【" + name + "】已存在");
                txtGoods.Focus();
                return;
            }
            MyNoun goods = new MyNoun { NounType = NounType.产品, Name = name };
            EntityHelper.CreateHelper().SaveNoun(goods);
            lstGoods.Items.Add(goods);
            txtGoods.Clear();
            txtGoods.Focus();
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            MyNoun goods = lstGoods.SelectedItem as MyNoun;
            if (goods == null)
            {
                MyMessageBox.ShowError("请选择要删除的产品");
                return;
            }
            EntityHelper.CreateHelper().DeleteNoun(goods);
            lstGoods.Items.Remove(goods);
        }
    }
}
