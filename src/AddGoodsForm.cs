using System;
using System.Collections.Generic;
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
            AddNounForm.AddNoun(txtGoods, lstGoods, NounType.产品);
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            AddNounForm.DeleteNoun(lstGoods, NounType.产品);
        }
    }
}
