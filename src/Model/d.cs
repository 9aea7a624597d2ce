namespace IxsaVo.Model
{
    /// <summary>
    /// One id of a delete request, serialised as {"Id": value}.
    /// </summary>
    public class d<T>
    {
        public d(T id)
        {
            Id = id;
        }

        public T Id { get; set; }
    }
}
