/*
 * Returns today's log file as an array of lines, or an empty array when that file does not exist.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using MediatR;

namespace Portals.ObroLin.Core.SubDomain.Queries.Logging
{
    public class GetTodayLogsQuery : IRequest<string[]>
    {
    }

    public class GetTodayLogsQueryHandler : IRequestHandler<GetTodayLogsQuery, string[]>
    {
        public async Task<string[]> Handle(GetTodayLogsQuery request, CancellationToken cancellationToken)
        {
            // Serilog names the daily file by the local date and keeps it open for writing.
            var path = Path.Combine(Directory.GetCurrentDirectory(), "logs", $"log-{DateTime.Now:yyyyMMdd}.txt");
            if (!File.Exists(path)) return Array.Empty<string>();
            // FileShare.ReadWrite lets this reader open the file while the logger still holds it.
            // Disposing the reader also closes the stream.
            using var reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));

            // Text is split on Environment.NewLine with blank lines dropped, so a multi-line entry
            // becomes several elements.
            return (await reader.ReadToEndAsync(cancellationToken)).Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
