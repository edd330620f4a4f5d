/*
 * Takes one page, numbered from 1, of an ordered query and casts its rows to T.
 */
using System.Collections.Generic;
using System.Linq;

namespace WebApplication1
{
    //分页数据: 按1开始的页号取出有序查询的一页
    public class DataList<T>
    {
        public List<T> Value { get; private set; }

        public static DataList<T> Create<TSource>(IOrderedQueryable<TSource> query, TSource shape, int pageIndex, int pageSize)
        {
            // Page 2 of size 3 skips 3 rows and takes up to 3.
            return new DataList<T> { Value = query.Skip((pageIndex - 1) * pageSize).Take(pageSize).AsEnumerable().Cast<T>().ToList() };
        }
    }
}
