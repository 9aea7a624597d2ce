/*
 * Holds a single integer Id and nothing else.
 */
namespace IxsaVo.Model
{
   public class Entity
    {
        public int Id { get; set; }
    }
}
