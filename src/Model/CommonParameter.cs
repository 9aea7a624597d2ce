/*
 * Static properties keep one item type id and one subcategory id shared across all callers.
 */
namespace IxsaVo.Model
{
 public   class CommonParameter
    {
        public static int ItemtypeId { get; set; }
        public static int SubCategoryId { get; set; }


    }
}
