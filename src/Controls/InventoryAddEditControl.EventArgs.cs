namespace IxsaVo.Controls
{
    partial class InventoryAddEditControl
    {
        public class loadItemInventoryGridEventArgs : System.EventArgs
        {
            public string Data { get; set; }
        }
        public delegate void UpdateDelegate(object sender, loadItemInventoryGridEventArgs args);
    }
}
