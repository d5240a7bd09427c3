/*
 * Exposes a book entity's settable list of page objects.
 */
using System.Collections.Generic;


namespace Ebook.Infrastructure.Player
{
    public interface IEBookEntity
    {
        List<IEbPage> Pages { get; set; }
    }
}
