/*
 * Buffers MetricEvent items and ships them to Elasticsearch's bulk endpoint as newline-delimited
 * JSON. OnNext posts each event into a buffered publisher, which hands batches to
 * PublishEventsAsync. That method serializes the batch, POSTs it and returns a count of events it
 * treats as handled. OnCompleted and OnError first flush within the configured timeout, then
 * cancel the shared token and dispose the publisher. For each event, the nested serializer writes
 * an action line naming a date-suffixed index, followed by a document line with date, metric,
 * value and payload fields.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reactive;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Practices.EnterpriseLibrary.SemanticLogging;
using Microsoft.Practices.EnterpriseLibrary.SemanticLogging.Sinks;
using Microsoft.Practices.EnterpriseLibrary.SemanticLogging.Utility;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Sollavo.Core.Diagnostics;

namespace Sollavo.Core.Metrics.Sinks
{
    public class ElasticsearchSink : IObserver<MetricEvent>, IDisposable
    {
        private const string BulkServiceOperationPath = "/_bulk";

        readonly BufferedEventPublisher<MetricEvent> bufferedPublisher;

        private readonly ILog Log = LogFactory.GetCurrentClassLogger();

        readonly CancellationTokenSource cancellationTokenSource =
            new CancellationTokenSource();

        private readonly string index;
        private readonly string type;
        private readonly string instanceName;
        private readonly bool flattenPayload;
        private readonly Uri elasticsearchUrl;
        private readonly TimeSpan onCompletedTimeout;

        public ElasticsearchSink(string instanceName, string connectionString, string index, string type,
            bool? flattenPayload,
            TimeSpan bufferInterval, int bufferingCount, int maxBufferSize, TimeSpan onCompletedTimeout)
        {
            // Rejects index names containing a backslash, slash, asterisk, question mark, double
            // quote, comma, angle bracket, pipe, whitespace or uppercase letter. For example,
            // "Metrics" fails on the M while "metrics-app" passes.
            if (Regex.IsMatch(index, "[\\\\/*?\",<>|\\sA-Z]", RegexOptions.None, Constants.RegexTimeout))
            {
                throw new ArgumentException("Invalid index name", "index");
            }

            this.onCompletedTimeout = onCompletedTimeout;
            this.instanceName = instanceName;
            // A null flag means the payload is flattened.
            this.flattenPayload = flattenPayload ?? true;

            this.elasticsearchUrl = new Uri(new Uri(connectionString), BulkServiceOperationPath);

            this.index = index;
            this.type = type;

            var sinkId = String.Format(CultureInfo.InvariantCulture, "ElasticsearchSink ({0})", instanceName);

            // The publisher starts here, in the constructor. Its token is also passed to
            // PostAsync, so cancelling it in Dispose aborts an in-flight request too.
            this.bufferedPublisher =
                BufferedEventPublisher<MetricEvent>.CreateAndStart(sinkId, PublishEventsAsync, bufferInterval,
                    bufferingCount,
                    maxBufferSize, this.cancellationTokenSource.Token);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void OnCompleted()
        {
            this.FlushSafe();
            this.Dispose();
        }

        public void OnNext(MetricEvent value)
        {
            // Null events are dropped without reaching the buffer.
            if (value == null)
            {
                return;
            }

            this.bufferedPublisher.TryPost(value);
        }

        public void OnError(Exception error)
        {
            this.FlushSafe();
            this.Dispose();
        }

        /// <summary>
        /// The finalizer passes false, which returns at once, so the token and publisher are only
        /// released through Dispose.
        /// </summary>
        ~ElasticsearchSink()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
                return;

            // Cancelling first makes an in-flight PostAsync end with OperationCanceledException,
            // which PublishEventsAsync maps to zero, before the publisher itself is disposed.
            this.cancellationTokenSource.Cancel();

            this.bufferedPublisher.Dispose();
        }

        public Task FlushAsync()
        {
            return this.bufferedPublisher.FlushAsync();
        }

        internal async Task<int> PublishEventsAsync(IEnumerable<MetricEvent> collection)
        {
            HttpClient client = null;

            try
            {
                client = new HttpClient();

                string content;
                // The using block disposes the serializer even if Serialize throws, closing a
                // half-written writer.
                using (var serializer =
                    new ElasticsearchEventEntrySerializer(this.index, this.type, this.flattenPayload))
                {
                    content = serializer.Serialize(collection);
                }

                var httpContent = new StringContent(content);
                // The bulk body is newline-delimited JSON sent with an application/json content
                // type.
                httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");

                var response =
                    await client.PostAsync(this.elasticsearchUrl, httpContent, cancellationTokenSource.Token)
                        .ConfigureAwait(false);

                // Assume all events are acknowledged when an HTTP success is received.
                // Then check the HTTP status code for error handling
                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    // Discard events if a bad request is received.
                    if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
                    {
                        // On 400 the whole batch counts as handled, so none of these events are
                        // sent again.
                        var messagesDiscarded = collection.Count();

                        // Try to get the error
                        var responseContent = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                        string error;
                        try
                        {
                            // Reads a string error field. If the body is not JSON, or error is
                            // missing or not a plain value, the raw body is logged instead.
                            error = JObject.Parse(responseContent)["error"].Value<string>();
                        }
                        catch (Exception)
                        {
                            error = responseContent;
                        }

                        Log.Error($"ElasticSearch failed to write events with message:{error}");

                        return messagesDiscarded;
                    }

                    // 500 (Internal Server Error), 413 (Request Entity Too Large),  429 (Too Many Requests) or any other status code are retried
                    // 0 messages discarded, but retry
                    return 0;
                }

                if (JObject.Parse(await response.Content.ReadAsStringAsync().ConfigureAwait(false))["items"] is
                    JArray items)
                {
                    // Counts only items whose create status is 201; for example, items with 201,
                    // 201 and 409 give 2.
                    return items.Count(t => t["create"]["status"].Value<int>().Equals(201));
                }

                // A success response without an items array counts as zero handled.
                return 0;
            }
            catch (OperationCanceledException)
            {
                // Cancellation, for example from Dispose, is reported as zero handled rather than
                // thrown.
                return 0;
            }
            catch
            {
                throw;
            }
            finally
            {
                // client is still null if its constructor threw.
                client?.Dispose();
            }
        }

        private void FlushSafe()
        {
            try
            {
                // Waits at most onCompletedTimeout, which is infinite by default from
                // LogToElasticsearch. If the wait times out, Wait returns false and that result is
                // ignored.
                this.FlushAsync().Wait(onCompletedTimeout);
            }
            catch (AggregateException flushFailedEx)
            {
                // Handle rethrows a new AggregateException holding any inner exceptions that are
                // not FlushFailedException.
                flushFailedEx.Handle(e => e is FlushFailedException); //only catchFlushFailedException, otherwise throw
            }
        }

        /// <summary>
        /// Keeps a writer only while Serialize runs; PublishEventsAsync creates one instance per
        /// batch.
        /// </summary>
        internal class ElasticsearchEventEntrySerializer : IDisposable
        {
            private const string PayloadFlattenFormatString = "payload_{0}";

            private readonly string _indexName;
            private readonly string _entryType;
            private readonly bool _flattenPayload;
            private JsonWriter writer;

            internal ElasticsearchEventEntrySerializer(
                string indexName,
                string entryType,
                bool flattenPayload)
            {
                this._indexName = indexName;
                this._entryType = entryType;
                this._flattenPayload = flattenPayload;
            }

            internal string Serialize(IEnumerable<MetricEvent> entries)
            {
                if (entries == null)
                {
                    // A null batch yields null rather than an empty string.
                    return null;
                }

                var sb = new StringBuilder();
                // CloseOutput makes closing the JSON writer close the StringWriter too, while the
                // StringBuilder keeps the text.
                this.writer = new JsonTextWriter(new StringWriter(sb, CultureInfo.InvariantCulture))
                {
                    CloseOutput = true
                };

                foreach (var entry in entries)
                {
                    this.WriteJsonEntry(entry);
                }

                this.writer.Close();
                // Clearing the field keeps Dispose from closing the writer a second time.
                this.writer = null;

                return sb.ToString();
            }

            private void WriteJsonEntry(MetricEvent entry)
            {
                //
                // This is what an entry looks like:
                // {"index":{"_index":"logstash-2014.03.15","_type":"logentry"}}
                // {"date":"2014-03-15T18:15:59.392","Level":"Informational","appName":"TestApplication","machineName":"MACHINE-NAME"}\n
                //
                this.writer.WriteStartObject();

                this.writer.WritePropertyName("index");
                this.writer.WriteStartObject();
                // The index uses the event's UTC date, so an event at 23:30 in a UTC-2 offset
                // lands in the next day's index.
                this.WriteValue("_index", this.GetIndexName(entry.Timestamp.UtcDateTime));
                this.WriteValue("_type", this._entryType);
                this.writer.WriteEndObject();

                this.writer.WriteEndObject();

                // Json does not support linebreaks within objects, so we use 
                // direct string writer to write the newline to prevent buffer flushing.
                // Morevoer, JSON.net has no API for writing a raw separator.
                this.writer.WriteRaw("\n");

                this.writer.WriteStartObject();
                // The date is the timestamp's clock time in its own offset, with no zone suffix,
                // while _index uses the UTC date.
                this.WriteValue("date", entry.Timestamp.ToString("yyyy-MM-dd'T'HH:mm:ss.fff"));
                this.WriteValue("metric", entry.Metric);
                this.WriteValue("value", entry.Value);

                // Without flattening, payload keys nest under a payload object. With flattening
                // they sit at top level with a prefix, so key Host becomes payload_host.
                if (!this._flattenPayload)
                {
                    this.writer.WritePropertyName("payload");
                    this.writer.WriteStartObject();
                }

                foreach (var p in entry.Payload)
                {
                    // Keys are lower-cased before they are written.
                    var name = p.Key.ToLowerInvariant();
                    var valueObj = p.Value;

                    // Dynamic data.
                    this.WriteValue(
                        this._flattenPayload
                            ? String.Format(CultureInfo.InvariantCulture, PayloadFlattenFormatString, name)
                            : name,
                        valueObj);
                }

                if (!this._flattenPayload)
                {
                    this.writer.WriteEndObject();
                }

                this.writer.WriteEndObject();

                // Json does not support linebreaks within objects, so we use 
                // direct string writer to write the newline to prevent buffer flushing.
                // Morevoer, JSON.net has no API for writing a raw separator.
                this.writer.WriteRaw("\n");
            }

            private void WriteValue(string key, object valueObj)
            {
                this.writer.WritePropertyName(key);
                // JsonWriter.WriteValue(object) throws for values of types it cannot write as
                // primitives.
                this.writer.WriteValue(valueObj);
            }

            private string GetIndexName(DateTime entryDateTime)
            {
                // With base name "metrics", this gives "metrics-" followed by the date as
                // four-digit year, month and day, separated by dots.
                return String.Format(CultureInfo.InvariantCulture, "{0}-{1:yyyy.MM.dd}", this._indexName,
                    entryDateTime);
            }

            public void Dispose()
            {
                // This only closes a writer left open when Serialize threw partway.
                if (this.writer != null)
                {
                    this.writer.Close();
                    this.writer = null;
                }
            }
        }
    }
}
