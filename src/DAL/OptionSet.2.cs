/*
 * Holds a numeric Id and display Value pair for selection lists.
 */
namespace IxsaVo.DAL
{
    public class OptionSet
    {
        public int Id { get; set; }
        public string Value { get; set; }
        
    }

}
