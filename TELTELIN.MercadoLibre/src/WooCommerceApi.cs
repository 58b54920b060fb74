/*
 * Client for the WooCommerce REST API v3 that reads and writes one store's products, variations,
 * categories, attributes, orders and webhooks. The constructor stores the store URL and the
 * key/secret pair and builds a shared HttpClient that accepts JSON. Most methods call that client
 * and pass the key and secret as query parameters. Request bodies are built by hand with
 * StringBuilder, with string values escaped through JsonQuote, and several batch methods create
 * their own HttpClient so a caller-given timeout in minutes applies. Single-item and read methods
 * rethrow exceptions and return null or an empty list on a non-success status, while methods
 * returning a batch or orders result catch everything and report it in a WooError on that result.
 */
namespace TELTELIN.MercadoLibre
{
	using Newtonsoft.Json;
	using Newtonsoft.Json.Linq;
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Linq;
	using System.Net;
	using System.Net.Http;
	using System.Text;
	using System.Threading.Tasks;
	using System.Windows.Forms;
	public class WooCommerceApi
	{
		/// <summary>
		/// Shared client whose BaseAddress is the store URL, so every relative "/wp-json/..." path
		/// below resolves against it; CreateCategoryBulk may also set its Authorization header,
		/// which then stays on every later request made through it.
		/// </summary>
		private readonly HttpClient _client;
		/// <summary>
		/// Store base URL; it is the base of _client, of the per-call clients in the batch methods,
		/// and the prefix of the authorization page built in Login.
		/// </summary>
		private readonly string url = string.Empty;
		private readonly string consumerSecret = string.Empty;
		private readonly string consumerKey = string.Empty;
		/// <summary>
		/// Path appended to url to reach the store's authorization page in Login.
		/// </summary>
		private string endpoint = "/wc-auth/v1/authorize";
		/// <summary>
		/// Sent as return_url in Login; it matches one of the prefixes the local listener
		/// registers, so the browser redirect lands on that listener.
		/// </summary>
		private string redirectUri = "http://localhost:28787/";
		/// <summary>
		/// new Uri(url) throws for a null or relative URL, so an instance can only be built with an
		/// absolute store address.
		/// </summary>
		public WooCommerceApi(string url, string consumerSecret, string consumerKey)
		{
			this.url = url;
			this.consumerSecret = consumerSecret;
			this.consumerKey = consumerKey;

			_client = new HttpClient();
			_client.BaseAddress = new Uri(url);
			// Clearing first leaves application/json as the only Accept value, since every call
			// here expects a JSON reply.
			_client.DefaultRequestHeaders.Accept.Clear();
			_client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
		}
		/// <summary>
		/// Metodo para realizar la autenticacion de woocommerce
		/// </summary>
		/// <returns></returns>
		public async Task<MercadoLibreUserInfo> Login()
		{
			MercadoLibreUserInfo login_data = null;
			try
			{
				// Joins url and endpoint, then adds the app name, read_write scope, a user id,
				// return_url taken from redirectUri and a callback URL on the second local prefix.
				var loginUrl = string.Format("{0}{1}" +
				"?app_name=TELTELIN" +
				"&scope=read_write" +
				"&user_id=123" +
				"&return_url={2}" +
				"&callback_url=https://localhost:28788/", this.url, this.endpoint, this.redirectUri);
				// The listener registers both prefixes and starts before the browser is opened, so
				// the redirect cannot arrive before listening begins.
				var http = new HttpListener();
				http.Prefixes.Add("http://localhost:28787/");
				http.Prefixes.Add("https://localhost:28788/");
				http.Start();
				// On .NET Framework Process.Start hands the URL to the shell, which opens it in
				// the default browser where the user approves access.
				Process.Start(loginUrl);
				// Waits for the first request reaching either prefix; only that one request is
				// served, because the listener is stopped after its reply is written.
				var context = await http.GetContextAsync();
				var response = context.Response;
				// Page shown in the browser after the redirect; its meta refresh moves the browser
				// on after 10 seconds.
				string responseString = "<html><head><meta http-equiv='refresh' content='10;url=https://teltelin.com.mx'></head><body>Por favor regresa a la app</body></html>";
				var buffer = System.Text.Encoding.UTF8.GetBytes(responseString);
				// Content length is set before writing so the reply is sent with a fixed length
				// rather than chunked.
				response.ContentLength64 = buffer.Length;
				var responseOutput = response.OutputStream;
				// The write is not awaited; its continuation closes the output stream and stops
				// the listener, while the method goes on to read the redirect's query string.
				Task responseTask = responseOutput.WriteAsync(buffer, 0, buffer.Length).ContinueWith((task) => {
					responseOutput.Close();
					http.Stop();
					Console.WriteLine("HTTP server stopped.");
				});

				// An error parameter in the redirect is shown to the user in a message box and the
				// method returns null.
				if (context.Request.QueryString.Get("error") != null)
				{
					string error = context.Request.QueryString.Get("error");
					MessageBox.Show(error);
					return null;
				}
				// An explicit success value of "0" shows the whole query collection's string form
				// and also returns null.
				if (context.Request.QueryString.Get("success") == "0")
				{
					string error = context.Request.QueryString.ToString();
					MessageBox.Show(error);
					return null;
				}
				string success = context.Request.QueryString.Get("success");
				if (success == "1")
				{
				}
			}
			catch (Exception)
			{
				// Rethrowing with a bare throw keeps the original stack trace, so callers see
				// network and JSON errors unchanged; the other single-item methods follow the same
				// pattern.
				throw;
			}
			return login_data;
		}

		/// <summary>
		/// Metodo para obtener los detalles de un producto
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public async Task<WooProduct> GetProduct(int id)
		{
			WooProduct result = null;
			try
			{
				// Reads one product by id; key and secret travel in the query string of the GET.
				HttpResponseMessage response = await this._client.GetAsync(string.Format("/wp-json/wc/v3/products/{0}?consumer_key={1}&consumer_secret={2}", id, this.consumerKey, this.consumerSecret));
				// A non-success status leaves result null, so callers get null rather than an
				// exception for a missing product.
				if (response.IsSuccessStatusCode)
				{
					string json = await response.Content.ReadAsStringAsync();
					result = JsonConvert.DeserializeObject<WooProduct>(json);
					// Copies the first image's src into picture_url so callers have one picture
					// field; a null or empty images array leaves picture_url as it came from JSON.
					if (result.images != null && result.images.Count() > 0)
					{
						result.picture_url = result.images[0].src;
					}
				}
			}
			catch (Exception)
			{

				throw;
			}
			return result;
		}
		public async Task<List<WooAttribute>> GetProductAttributes()
		{
			// Starts as an empty list, so a non-success status returns empty rather than null; a
			// successful body of JSON null would still make it null.
			List<WooAttribute> result = new List<WooAttribute>();
			try
			{
				// A single request with per_page=1000 and no page loop, so only what the server
				// returns in that one response is read.
				HttpResponseMessage response = await this._client.GetAsync(string.Format("/wp-json/wc/v3/products/attributes?per_page=1000&consumer_key={0}&consumer_secret={1}", this.consumerKey, this.consumerSecret));
				if (response.IsSuccessStatusCode)
				{
					string json = await response.Content.ReadAsStringAsync();
					result = JsonConvert.DeserializeObject<List<WooAttribute>>(json);
				}
				else
				{

				}
			}
			catch (Exception)
			{

				throw;
			}
			return result;
		}
		/// <summary>
		/// Metodo para obtener las categorías de productos
		/// </summary>
		/// <returns></returns>
		public async Task<List<WooCategory>> GetProductCategories()
		{
			List<WooCategory> result = new List<WooCategory>();
			List<WooCategory> categories = new List<WooCategory>();
			try
			{
				// Pages of 100 are read starting at page 1 and appended to result in order.
				int page = 1;
				do
				{
					HttpResponseMessage response = await this._client.GetAsync(string.Format("/wp-json/wc/v3/products/categories?per_page=100&page={0}&consumer_key={1}&consumer_secret={2}", page, this.consumerKey, this.consumerSecret));
					if (response.IsSuccessStatusCode)
					{
						string json = await response.Content.ReadAsStringAsync();
						categories = JsonConvert.DeserializeObject<List<WooCategory>>(json);
						result.AddRange(categories);
						page++;
						// A short page marks the last one: with 250 categories the pages hold 100,
						// 100 and 50, and the loop stops after page 3 with 250 entries.
						if (categories.Count < 100)
						{
							break;
						}
					}
					else
					{
						// On a non-success status the body is read and discarded and the loop
						// ends; categories from earlier pages are still returned.
						await response.Content.ReadAsStringAsync();
						break;
					}
				} while (categories.Count > 0);
			}
			catch (Exception)
			{

				throw;
			}
			return result;
		}
		/// <summary>
		/// Método para actualizar el stock de un producto woo
		/// </summary>
		/// <param name="productId"></param>
		/// <param name="stock_quantity"></param>
		/// <returns></returns>
		public async Task<WooProduct> UpdateProductStock(int productId, int stock_quantity, int? variationId = null)
		{
			WooProduct result = null;
			try
			{
				string stock_status = string.Empty;
				// Status follows quantity: 5 gives instock, while 0 or any negative number gives
				// outofstock.
				if (stock_quantity > 0)
				{
					stock_status = "instock";
				}
				else
				{
					stock_status = "outofstock";
				}
				string requestUrl = string.Empty;
				// With a variationId the variation endpoint under the product is used; without one
				// the product itself is updated.
				if (variationId.HasValue)
				{
					// Quantity and status are sent as query parameters, which is why the PUT below
					// carries no body.
					requestUrl = string.Format("/wp-json/wc/v3/products/{0}/variations/{1}?consumer_key={2}&consumer_secret={3}&stock_quantity={4}&stock_status={5}", productId, variationId, this.consumerKey, this.consumerSecret, stock_quantity, stock_status);
				}
				else
				{
					requestUrl = string.Format("/wp-json/wc/v3/products/{0}?consumer_key={1}&consumer_secret={2}&stock_quantity={3}&stock_status={4}", productId, this.consumerKey, this.consumerSecret, stock_quantity, stock_status);
				}
				HttpResponseMessage response = await this._client.PutAsync(requestUrl, null);
				// Only a success status yields a product; otherwise null is returned.
				if (response.IsSuccessStatusCode)
				{
					string json = await response.Content.ReadAsStringAsync();
					result = JsonConvert.DeserializeObject<WooProduct>(json);
				}
			}
			catch (Exception)
			{
				throw;
			}
			return result;
		}
		/// <summary>
		/// Metodo para actualizar el stock de productos en lote a Woo
		/// </summary>
		/// <param name="productId"></param>
		/// <param name="variations"></param>
		/// <returns></returns>
		public async Task<WooProductBatchResult> UpdateVariationStockBulk(int productId, List<WooProduct> variations)
		{
			WooProductBatchResult result = new WooProductBatchResult();
			try
			{
				// Builds {"update":[{"id","stock_quantity","stock_status"},...]} with id and
				// quantity written as quoted strings; an empty list gives {"update":[]}.
				StringBuilder request = new StringBuilder();
				request.Append("{ \"update\": [");
				for (int i = 0; i < variations.Count; i++)
				{
					WooProduct variation = variations[i];
					request.Append("{");
					request.Append("\"id\":\"" + variation.id + "\",");
					request.Append("\"stock_quantity\":\"" + variation.stock_quantity + "\",");
					// The derived stock_status is written back onto the caller's WooProduct
					// objects, so they keep the status that was sent.
					if (variation.stock_quantity > 0)
					{
						variation.stock_status = "instock";
					}
					else
					{
						variation.stock_status = "outofstock";
					}
					request.Append("\"stock_status\":\"" + variation.stock_status + "\"");
					request.Append("}");
					// A comma goes after every item except the last, keeping the array valid JSON.
					if (i < variations.Count - 1)
					{
						request.Append(",");
					}
				}
				request.Append("]}");
				var httpContent = new StringContent(request.ToString(), Encoding.UTF8, "application/json");
				string requestUrl = string.Empty;
				requestUrl = string.Format("/wp-json/wc/v3/products/{0}/variations/batch?consumer_key={1}&consumer_secret={2}", productId, this.consumerKey, this.consumerSecret);
				HttpResponseMessage response = await this._client.PostAsync(requestUrl, httpContent);
				if (response.IsSuccessStatusCode)
				{
					string json = await response.Content.ReadAsStringAsync();
					JObject jsonObj = JsonConvert.DeserializeObject<JObject>(json);
					// Only the "update" array of the reply is read; if it is missing WooProducts
					// keeps its default value.
					if (jsonObj["update"] != null)
					{
						result.WooProducts = JsonConvert.DeserializeObject<List<WooProduct>>(jsonObj["update"].ToString());
					}
				}
				else
				{
					// A non-success status is reported as a WooError holding the status name and
					// the response body instead of being thrown.
					result.Error = new WooError();
					result.Error.code = response.StatusCode.ToString();
					result.Error.message = await response.Content.ReadAsStringAsync();
				}
			}
			catch (Exception ex)
			{
				// Exceptions are also captured into Error, with a fixed code naming the operation,
				// so callers check result.Error rather than catching.
				result.Error = new WooError();
				result.Error.code = "Variation Stock Batch Update";
				result.Error.message = ex.Message;
			}
			return result;
		}
		/// <summary>
		/// Metodo para actualizar el stock de productos en lote a Woo, se puede usar para stock de los productos y de las variaciones
		/// </summary>
		/// <param name="products"></param>
		/// <returns></returns>
		public async Task<WooProductBatchResult> UpdateProductStockBulk(List<WooUpdateStockBulk> products, int timeout = 10)
		{
			WooProductBatchResult result = new WooProductBatchResult();
			try
			{
				StringBuilder request = new StringBuilder();
				request.Append("{ \"update\": [");
				for (int i = 0; i < products.Count; i++)
				{
					WooUpdateStockBulk product = products[i];
					request.Append("{");
					request.Append("\"id\":\"" + product.id + "\",");
					request.Append("\"stock_quantity\":\"" + product.stock_quantity + "\",");
					// Three cases: managed stock with quantity above 0 is instock, managed stock
					// at 0 or below is outofstock, and unmanaged stock is instock whatever the
					// quantity, e.g. manage_stock false with quantity 0 still sends instock.
					if (product.manage_stock && product.stock_quantity > 0)
					{
						product.stock_status = "instock";
					}
					else if(product.manage_stock && !(product.stock_quantity > 0))
					{
						product.stock_status = "outofstock";
					}
					else if (product.manage_stock == false)
					{
						product.stock_status = "instock";
					}
					request.Append("\"stock_status\":\"" + product.stock_status + "\"");
					request.Append("}");
					if (i < products.Count - 1)
					{
						request.Append(",");
					}
				}
				request.Append("]}");
				var httpContent = new StringContent(request.ToString(), Encoding.UTF8, "application/json");
				string requestUrl = string.Empty;
				// Targets the products batch endpoint; each entry carries only id, quantity and
				// status.
				requestUrl = string.Format("/wp-json/wc/v3/products/batch?consumer_key={0}&consumer_secret={1}", this.consumerKey, this.consumerSecret);
				// A separate client is made for this call so the Timeout, given in minutes,
				// applies only here; timeout 10 allows the batch 10 minutes while _client keeps
				// its own default.
				var httpClient = new HttpClient();
				httpClient.BaseAddress = new Uri(url);
				httpClient.DefaultRequestHeaders.Accept.Clear();
				httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
				httpClient.Timeout = TimeSpan.FromMinutes(timeout);
				HttpResponseMessage response = await httpClient.PostAsync(requestUrl, httpContent);
				if (response.IsSuccessStatusCode)
				{
					string json = await response.Content.ReadAsStringAsync();
					JObject jsonObj = JsonConvert.DeserializeObject<JObject>(json);
					// As with the variation batch, only the "update" array of the reply is mapped
					// back to products.
					if (jsonObj["update"] != null)
					{
						result.WooProducts = JsonConvert.DeserializeObject<List<WooProduct>>(jsonObj["update"].ToString());
					}
				}
				else
				{
					result.Error = new WooError();
					result.Error.code = response.StatusCode.ToString();
					result.Error.message = await response.Content.ReadAsStringAsync();
				}
			}
			catch (Exception ex)
			{
				result.Error = new WooError();
				result.Error.code = "Product Stock Batch Update";
				result.Error.message = ex.Message;
			}
			return result;
		}
		public async Task<List<WooProduct>> GetProductVariations(int id)
		{
			List<WooProduct> result = new List<WooProduct>();
			try
			{
				// A single page of at most 50 variations is requested, with no page loop.
				HttpResponseMessage response = await this._client.GetAsync(string.Format("/wp-json/wc/v3/products/{0}/variations?per_page=50&consumer_key={1}&consumer_secret={2}", id, this.consumerKey, this.consumerSecret));
				if (response.IsSuccessStatusCode)
				{
					string json = await response.Content.ReadAsStringAsync();
					result = JsonConvert.DeserializeObject<List<WooProduct>>(json);
				}
			}
			catch (Exception)
			{

				throw;
			}
			return result;
		}
		/// <summary>
		/// Metodo para obtener los productos de WooCommerce
		/// </summary>
		/// <param name="query"></param>
		/// <returns></returns>
		public async Task<List<WooProduct>> SearchItemsByString(string query)
		{
			List<WooProduct> result = new List<WooProduct>();
			try
			{
				// One request for up to 100 published products matching the search text; later
				// pages are not fetched.
				HttpResponseMessage response = await this._client.GetAsync(string.Format("/wp-json/wc/v3/products?per_page=100&search={0}&status=publish&consumer_key={1}&consumer_secret={2}", query, this.consumerKey, this.consumerSecret));
				if (response.IsSuccessStatusCode)
				{
					string json = await response.Content.ReadAsStringAsync();
					result = JsonConvert.DeserializeObject<List<WooProduct>>(json);
					// The null check covers a body of JSON null before picture_url is filled from
					// each product's first image, as in GetProduct.
					if (result != null)
					{
						for (int i = 0; i < result.Count; i++)
						{
							WooProduct product = result[i];
							if (product.images != null && product.images.Count() > 0)
							{
								product.picture_url = product.images[0].src;
							}
						}
					}
				}
			}
			catch (Exception)
			{

				throw;
			}
			return result;
		}
		/// <summary>
		/// Metodo para obtener los productos de woocommerce
		/// </summary>
		/// <returns></returns>
		public async Task<List<WooProduct>> GetProducts(bool getAllPages = false)
		{
			List<WooProduct> result = new List<WooProduct>();
			try
			{
				// With getAllPages false exactly one page of 100 is read; with true, pages
				// continue while each is full, so 230 products take three requests returning 100,
				// 100 and 30.
				int page = 1;
				List<WooProduct> products;
				do
				{
					// products is reset each pass, so a failed request leaves its count at 0 and
					// the loop ends after that page.
					products = new List<WooProduct>();
					HttpResponseMessage response = await this._client.GetAsync(string.Format("/wp-json/wc/v3/products?per_page=100&page={0}&consumer_key={1}&consumer_secret={2}", page, this.consumerKey, this.consumerSecret));
					if (response.IsSuccessStatusCode)
					{
						string json = await response.Content.ReadAsStringAsync();
						// The null-coalescing fallback keeps a JSON null body from breaking the
						// count check in the loop condition.
						products = JsonConvert.DeserializeObject<List<WooProduct>>(json) ?? new List<WooProduct>();
						result.AddRange(products);
					}
					page++;
				} while (getAllPages && products.Count >= 100);
			}
			catch (Exception)
			{

				throw;
			}
			return result;
		}
		
		public async Task<WooOrdersBatchResult> GetOrders(string status)
		{
			WooOrdersBatchResult result = new WooOrdersBatchResult();
			try
			{
				// One page of up to 100 orders filtered by the status text given by the caller.
				HttpResponseMessage response = await this._client.GetAsync(string.Format("/wp-json/wc/v3/orders?per_page=100&status={0}&consumer_key={1}&consumer_secret={2}",status, this.consumerKey, this.consumerSecret));
				if (response.IsSuccessStatusCode)
				{
					string json = await response.Content.ReadAsStringAsync();
					result.WooOrders = JsonConvert.DeserializeObject<List<WooOrder>>(json);
				}
				else
				{
					// Failures are returned in Error, as in the batch methods, rather than thrown.
					result.Error = new WooError();
					result.Error.code = response.StatusCode.ToString();
					result.Error.message = await response.Content.ReadAsStringAsync();
				}
			}
			catch (Exception ex)
			{
				result.Error = new WooError();
				result.Error.code = "Orders Get";
				result.Error.message = ex.Message;
			}
			return result;
		}
		/// <summary>
		/// Metodo para obtener productos por categoria y pagina
		/// </summary>
		/// <param name="categoryId"></param>
		/// <param name="pageNumber"></param>
		/// <returns></returns>
		public async Task<List<WooProduct>> GetProductsByCategory(int categoryId, int pageNumber, string stock_status="")
		{
			List<WooProduct> result = new List<WooProduct>();
			try
			{
				string request = string.Empty;
				// The stock_status filter is added only when a value is given; the caller picks
				// which page of 100 to read.
				if (string.IsNullOrEmpty(stock_status))
				{
					request = string.Format("/wp-json/wc/v3/products?per_page=100&page={0}&category={1}&consumer_key={2}&consumer_secret={3}", 
					pageNumber, categoryId, this.consumerKey, this.consumerSecret);
				}
				else
				{
					// stock_status is concatenated into the format string itself, so a value
					// containing a brace would make string.Format throw, which the catch rethrows.
					request = string.Format("/wp-json/wc/v3/products?per_page=100&page={0}&category={1}&stock_status="+ stock_status + "&consumer_key={2}&consumer_secret={3}",
					pageNumber, categoryId, this.consumerKey, this.consumerSecret);
				}
				HttpResponseMessage response = await this._client.GetAsync(request);
				if (response.IsSuccessStatusCode)
				{
					string json = await response.Content.ReadAsStringAsync();
					result = JsonConvert.DeserializeObject<List<WooProduct>>(json);
				}
				else
				{
					// On failure the body is read and discarded and the empty list is returned.
					await response.Content.ReadAsStringAsync();
				}
			}
			catch (Exception)
			{
				throw;
			}
			return result;
		}

		/// <summary>
		/// Metodo para crear un producto en woocommerce
		/// </summary>
		/// <param name="product"></param>
		/// <returns></returns>
		public async Task<WooProductResult> CreateProduct(WooProduct product)
		{
			WooProductResult result = new WooProductResult();
			try
			{
				// Unlike the batch methods, the whole WooProduct is serialized by Json.NET, so
				// every property it exposes is sent.
				var httpContent = new StringContent(JsonConvert.SerializeObject(product), Encoding.UTF8, "application/json");
				string requestUrl = string.Empty;
				requestUrl = string.Format("/wp-json/wc/v3/products?consumer_key={0}&consumer_secret={1}", this.consumerKey, this.consumerSecret);
				HttpResponseMessage response = await this._client.PostAsync(requestUrl, httpContent);
				if (response.IsSuccessStatusCode)
				{
					string json = await response.Content.ReadAsStringAsync();
					result.WooProduct = JsonConvert.DeserializeObject<WooProduct>(json);
				}
				else
				{
					// The body is read once more below for the error message; the two reads return
					// the same buffered text.
					await response.Content.ReadAsStringAsync();
					result.Error = new WooError();
					result.Error.code = response.StatusCode.ToString();
					result.Error.message = await response.Content.ReadAsStringAsync();
				}
			}
			catch (Exception ex)
			{
				result.Error = new WooError();
				result.Error.code = "Product Create";
				result.Error.message = ex.Message;
			}
			return result;
		}
		/// <summary>
		/// Metodo para crear productos en lote a Woo
		/// </summary>
		/// <param name="products"></param>
		/// <returns></returns>
		public async Task<WooProductBatchResult> CreateProductBulk(List<WooProduct> products, int httpTimeout =10)
		{
			WooProductBatchResult result = new WooProductBatchResult();
			try
			{
				StringBuilder request = new StringBuilder();
				// Builds {"create":[...]} with one object per product from SerializeWooProduct,
				// joined by commas.
				request.Append("{ \"create\": [");
				for (int i = 0; i < products.Count; i++)
				{
					WooProduct product = products[i];
					request.Append(SerializeWooProduct(product));
					if (i < products.Count - 1)
					{
						request.Append(",");
					}
				}
				request.Append("]}");
				var httpContent = new StringContent(request.ToString(), Encoding.UTF8, "application/json");
				string requestUrl = string.Empty;
				requestUrl = string.Format("/wp-json/wc/v3/products/batch?consumer_key={0}&consumer_secret={1}", this.consumerKey, this.consumerSecret);
				var httpClient = new HttpClient();
				httpClient.BaseAddress = new Uri(url);
				httpClient.DefaultRequestHeaders.Accept.Clear();
				httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
				// A per-call client lets a large batch run for httpTimeout minutes, 10 by default.
				httpClient.Timeout = TimeSpan.FromMinutes(httpTimeout);
				HttpResponseMessage response = await httpClient.PostAsync(requestUrl, httpContent);
				if (response.IsSuccessStatusCode)
				{
					string json = await response.Content.ReadAsStringAsync();
					JObject jsonObj = JsonConvert.DeserializeObject<JObject>(json);
					// Created products come back under the reply's "create" key; only that array
					// is read.
					if (jsonObj["create"] != null)
					{
						result.WooProducts = JsonConvert.DeserializeObject<List<WooProduct>>(jsonObj["create"].ToString());
					}
				}
				else
				{
					result.Error = new WooError();
					result.Error.code = response.StatusCode.ToString();
					result.Error.message = await response.Content.ReadAsStringAsync();
				}
			}
			catch (Exception ex)
			{
				result.Error = new WooError();
				result.Error.code = "Product Batch Create";
				result.Error.message = ex.Message;
			}
			return result;
		}
		/// <summary>
		/// Metodo para actualizar productos en lote a Woo
		/// </summary>
		/// <param name="products"></param>
		/// <returns></returns>
		public async Task<WooProductBatchResult> UpdateProductBulk(List<WooProduct> products, int timeout = 10)
		{
			WooProductBatchResult result = new WooProductBatchResult();
			try
			{
				StringBuilder request = new StringBuilder();
				// Same serializer as the create batch; since it writes an id only when it is above
				// 0, each product to update needs a positive id.
				request.Append("{ \"update\": [");
				for (int i = 0; i < products.Count; i++)
				{
					WooProduct product = products[i];
					request.Append(SerializeWooProduct(product));
					if (i < products.Count - 1)
					{
						request.Append(",");
					}
				}
				request.Append("]}");
				var httpContent = new StringContent(request.ToString(), Encoding.UTF8, "application/json");
				string requestUrl = string.Empty;
				requestUrl = string.Format("/wp-json/wc/v3/products/batch?consumer_key={0}&consumer_secret={1}", this.consumerKey, this.consumerSecret);
				var httpClient = new HttpClient();
				httpClient.BaseAddress = new Uri(url);
				httpClient.DefaultRequestHeaders.Accept.Clear();
				httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
				httpClient.Timeout = TimeSpan.FromMinutes(timeout);
				HttpResponseMessage response = await httpClient.PostAsync(requestUrl, httpContent);
				if (response.IsSuccessStatusCode)
				{
					string json = await response.Content.ReadAsStringAsync();
					JObject jsonObj = JsonConvert.DeserializeObject<JObject>(json);
					if (jsonObj["update"] != null)
					{
						result.WooProducts = JsonConvert.DeserializeObject<List<WooProduct>>(jsonObj["update"].ToString());
					}
				}
				else
				{
					result.Error = new WooError();
					result.Error.code = response.StatusCode.ToString();
					result.Error.message = await response.Content.ReadAsStringAsync();
				}
			}
			catch (Exception ex)
			{
				result.Error = new WooError();
				result.Error.code = "Product Batch Update";
				result.Error.message = ex.Message;
			}
			return result;
		}
		/// <summary>
		/// Metodo para actualizar categorias en lote a Woo
		/// </summary>
		/// <param name="categories"></param>
		/// <returns></returns>
		public async Task<WooCategoryBatchResult> UpdateCategoryBulk(List<WooCategory> categories, int timeout = 10)
		{
			WooCategoryBatchResult result = new WooCategoryBatchResult();
			try
			{
				StringBuilder request = new StringBuilder();
				request.Append("{ \"update\": [");
				for (int i = 0; i < categories.Count; i++)
				{
					WooCategory category = categories[i];
					request.Append("{");
					// Each entry carries only the category id, quoted, and its escaped name.
					request.Append("\"id\":\"" + category.id + "\",");
					request.Append("\"name\":" + JsonQuote(category.name));
					request.Append("}");
					if (i < categories.Count - 1)
					{
						request.Append(",");
					}
				}
				request.Append("]}");
				var httpContent = new StringContent(request.ToString(), Encoding.UTF8, "application/json");
				string requestUrl = string.Empty;
				requestUrl = string.Format("/wp-json/wc/v3/products/categories/batch?consumer_key={0}&consumer_secret={1}", this.consumerKey, this.consumerSecret);
				var httpClient = new HttpClient();
				httpClient.BaseAddress = new Uri(url);
				httpClient.DefaultRequestHeaders.Accept.Clear();
				httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
				httpClient.Timeout = TimeSpan.FromMinutes(timeout);
				HttpResponseMessage response = await httpClient.PostAsync(requestUrl, httpContent);
				if (response.IsSuccessStatusCode)
				{
					string json = await response.Content.ReadAsStringAsync();
					JObject jsonObj = JsonConvert.DeserializeObject<JObject>(json);
					if (jsonObj["update"] != null)
					{
						result.WooCategories = JsonConvert.DeserializeObject<List<WooCategory>>(jsonObj["update"].ToString());
					}
				}
				else
				{
					result.Error = new WooError();
					result.Error.code = response.StatusCode.ToString();
					result.Error.message = await response.Content.ReadAsStringAsync();
				}
			}
			catch (Exception ex)
			{
				result.Error = new WooError();
				result.Error.code = "Product Batch Update";
				result.Error.message = ex.Message;
			}
			return result;
		}
		/// <summary>
		/// Turns any value into a quoted, escaped JSON string literal: null becomes "" and a value
		/// with a double quote has it escaped, so fields passed through here are always JSON
		/// strings.
		/// </summary>
		private static string JsonQuote(object value)
		{
			return JsonConvert.ToString(value == null ? string.Empty : value.ToString());
		}
		/// <summary>
		/// Builds one product object for the batch bodies. Each field is written with a trailing
		/// comma, and the final image array or the removal at the end keeps the object valid;
		/// categories and images must be non-null because their Length is read.
		/// </summary>
		private string SerializeWooProduct(WooProduct product)
		{
			StringBuilder request = new StringBuilder();
			request.Append("{");
			// Writing id only when positive lets one serializer serve both new products (id 0) and
			// updates.
			if (product.id > 0)
				request.Append("\"id\":\"" + product.id + "\",");
			request.Append("\"name\":" + JsonQuote(product.name) + ",");
			// An empty type is sent as simple.
			if (!string.IsNullOrEmpty(product.type))
			{
				request.Append("\"type\":" + JsonQuote(product.type) + ",");
			}
			else
			{
				request.Append("\"type\":\"" + "simple" + "\",");
			}
			request.Append("\"regular_price\":" + JsonQuote(product.regular_price) + ",");
			// An empty status is sent as publish.
			if (!string.IsNullOrEmpty(product.status))
			{
				request.Append("\"status\":" + JsonQuote(product.status) + ",");
			}
			else
			{
				request.Append("\"status\":\"" + "publish" + "\",");
			}
			decimal regularPrice;
			// visible is kept only when it was asked for and regular_price parses to a decimal
			// above 0; visible with "0", an empty price or unparsable text is sent as hidden.
			if (product.catalog_visibility == "visible" && decimal.TryParse(product.regular_price, out regularPrice) && regularPrice > 0)
			{
				request.Append("\"catalog_visibility\":\"" + "visible" + "\",");
			}
			else
			{
				request.Append("\"catalog_visibility\":\"" + "hidden" + "\",");
			}
			// A null featured becomes false; the bool is written through ToString, so the JSON
			// value is the string "True" or "False".
			request.Append("\"featured\":\"" + (product.featured.HasValue ? product.featured : false) + "\",");
			if (!string.IsNullOrEmpty(product.description))
			{
				request.Append("\"description\":" + JsonQuote(product.description) + ",");
			}
			if (!string.IsNullOrEmpty(product.sku))
			{
				request.Append("\"sku\":" + JsonQuote(product.sku) + ",");
			}
			// The sale start and end dates are sent only together with a non-empty sale_price.
			if (!string.IsNullOrEmpty(product.sale_price))
			{
				request.Append("\"sale_price\":" + JsonQuote(product.sale_price) + ",");
				if (!string.IsNullOrEmpty(product.date_on_sale_from))
				{
					request.Append("\"date_on_sale_from\":" + JsonQuote(product.date_on_sale_from) + ",");
				}
				if (!string.IsNullOrEmpty(product.date_on_sale_to))
				{
					request.Append("\"date_on_sale_to\":" + JsonQuote(product.date_on_sale_to) + ",");
				}
			}
			if (!string.IsNullOrEmpty(product.tax_class))
			{
				request.Append("\"tax_class\":" + JsonQuote(product.tax_class) + ",");
			}
			#region stock_quantity
			// manage_stock goes out as the string "True" or "False".
			request.Append("\"manage_stock\":\"" + product.manage_stock.ToString() + "\",");
			// Same three-way rule as the stock batch, written back onto product.stock_status; if
			// no branch matches, the incoming stock_status is sent unchanged.
			if (product.manage_stock == true && product.stock_quantity > 0)
			{
				product.stock_status = "instock";
			}
			else if (product.manage_stock == true && product.stock_quantity <= 0)
			{
				product.stock_status = "outofstock";
			}
			else if (product.manage_stock == false)
			{
				product.stock_status = "instock";
			}
			request.Append("\"stock_status\":" + JsonQuote(product.stock_status) + ",");
			if (!string.IsNullOrEmpty(product.backorders))
			{
				request.Append("\"backorders\":" + JsonQuote(product.backorders) + ",");
			}
			#endregion
			if (product.categories.Length > 0)
			{
				request.Append("\"categories\":[");
				for (int i = 0; i < product.categories.Length; i++)
				{
					WooCategory category = product.categories[i];
					request.Append("{");
					// Category ids are written as bare numbers inside objects, e.g.
					// [{"id":15},{"id":22}].
					request.Append("\"id\":" + category.id);
					request.Append("}");
					if (i < product.categories.Length - 1)
					{
						request.Append(",");
					}
				}
				request.Append("],");
			}
			if (product.images.Length > 0)
			{
				// When images exist this array is the last field and has no trailing comma.
				request.Append("\"images\":[");
				for (int i = 0; i < product.images.Length; i++)
				{
					WooImage image = product.images[i];
					request.Append("{");
					request.Append("\"src\":" + JsonQuote(image.src));
					request.Append("}");
					if (i < product.images.Length - 1)
					{
						request.Append(",");
					}
				}
				request.Append("]");
			}
			else
			{
				// With no images, dropping the last character removes the comma left by the
				// previous field, so the object closes as valid JSON.
				request.Length--;
			}
			request.Append("}");
			return request.ToString();
		}
		/// <summary>
		/// Metodo para actualizar atributos a producto, crea OPCIONES a los atributos y pemrite modificar los valores de visible y variation
		/// </summary>
		/// <param name="productId"></param>
		/// <param name="attributes"></param>
		/// <returns></returns>
		public async Task<WooProduct> UpdateProductAttributes(int productId, WooProductAttribute[] attributes)
		{
			WooProduct result = null;
			try
			{
				StringBuilder request = new StringBuilder();
				request.Append("{");
				request.Append("\"attributes\":[");
				for (int i = 0; i < attributes.Length; i++)
				{
					WooProductAttribute attribute = attributes[i];
					request.Append("{");
					// Attribute id is quoted; name is sent only when non-empty; visible and
					// variation go out as "True"/"False" strings.
					request.Append("\"id\":\"" + attribute.id + "\",");
					if (!string.IsNullOrEmpty(attribute.name))
						request.Append("\"name\":" + JsonQuote(attribute.name) + ",");
					request.Append("\"visible\":\"" + attribute.visible.ToString() + "\",");
					request.Append("\"variation\":\"" + attribute.variation.ToString() + "\",");
					if (attribute.options.Length > 0)
					{
						// Each option is escaped separately and joined by commas inside the
						// options array.
						request.Append("\"options\":[");
						for (int j = 0; j < attribute.options.Length; j++)
						{
							string option = attribute.options[j];
							request.Append(JsonQuote(option));
							if (j < attribute.options.Length - 1)
							{
								request.Append(",");
							}
						}
						request.Append("]");
					}
					request.Append("}");
					if (i < attributes.Length - 1)
					{
						request.Append(",");
					}
				}
				request.Append("]");
				request.Append("}");
				var httpContent = new StringContent(request.ToString(), Encoding.UTF8, "application/json");
				string requestUrl = string.Empty;
				requestUrl = string.Format("/wp-json/wc/v3/products/{0}?consumer_key={1}&consumer_secret={2}", productId, this.consumerKey, this.consumerSecret);
				// The update is sent as a POST to the single-product endpoint; a non-success
				// status returns null.
				HttpResponseMessage response = await this._client.PostAsync(requestUrl, httpContent);
				if (response.IsSuccessStatusCode)
				{
					string json = await response.Content.ReadAsStringAsync();
					result = JsonConvert.DeserializeObject<WooProduct>(json);
				}
				else
				{
					await response.Content.ReadAsStringAsync();
				}
			}
			catch (Exception)
			{

				throw;
			}
			return result;
		}

		public async Task<WooProduct> UpdateProductStatus(int productId, string status)
		{
			WooProduct result = null;
			try
			{
				StringBuilder request = new StringBuilder();
				request.Append("{");
				// The body holds only the escaped status value.
				request.Append("\"status\":" + JsonQuote(status));
				request.Append("}");
				var httpContent = new StringContent(request.ToString(), Encoding.UTF8, "application/json");
				string requestUrl = string.Empty;
				requestUrl = string.Format("/wp-json/wc/v3/products/{0}?consumer_key={1}&consumer_secret={2}", productId, this.consumerKey, this.consumerSecret);
				HttpResponseMessage response = await this._client.PostAsync(requestUrl, httpContent);
				if (response.IsSuccessStatusCode)
				{
					string json = await response.Content.ReadAsStringAsync();
					result = JsonConvert.DeserializeObject<WooProduct>(json);
				}
				else
				{
					await response.Content.ReadAsStringAsync();
				}
			}
			catch (Exception)
			{

				throw;
			}
			return result;
		}
		/// <summary>
		/// Metodo para agregar oferta a producto simple
		/// </summary>
		/// <param name="productId"></param>
		/// <returns></returns>
		public async Task<WooProduct> UpdateProductSale(int productId,double salePrice,string dateOnSaleFrom, string dateOnSaleTo)
		{
			WooProduct result = null;
			try
			{
				StringBuilder request = new StringBuilder();
				request.Append("{");
				// InvariantCulture always uses a dot as the decimal separator, so 149.5 is sent as
				// "149.5" whatever the machine's culture.
				request.Append("\"sale_price\":\"" + salePrice.ToString(System.Globalization.CultureInfo.InvariantCulture) + "\",");
				request.Append("\"date_on_sale_from\":" + JsonQuote(dateOnSaleFrom) + ",");
				request.Append("\"date_on_sale_to\":" + JsonQuote(dateOnSaleTo) + ",");
				// on_sale is sent as the string "True" together with the price and both dates.
				request.Append("\"on_sale\":\"" + true.ToString() + "\"");
				request.Append("}");
				var httpContent = new StringContent(request.ToString(), Encoding.UTF8, "application/json");
				string requestUrl = string.Empty;
				requestUrl = string.Format("/wp-json/wc/v3/products/{0}?consumer_key={1}&consumer_secret={2}", productId, this.consumerKey, this.consumerSecret);
				HttpResponseMessage response = await this._client.PostAsync(requestUrl, httpContent);
				if (response.IsSuccessStatusCode)
				{
					string json = await response.Content.ReadAsStringAsync();
					result = JsonConvert.DeserializeObject<WooProduct>(json);
				}
				else
				{
					await response.Content.ReadAsStringAsync();
				}
			}
			catch (Exception)
			{

				throw;
			}
			return result;
		}
		/// <summary>
		/// Metodo para agregar ofertas a variaciones de productos
		/// </summary>
		/// <param name="productId"></param>
		/// <param name="variationId"></param>
		/// <param name="salePrice"></param>
		/// <param name="dateOnSaleFrom"></param>
		/// <param name="dateOnSaleTo"></param>
		/// <returns></returns>
		public async Task<WooProduct> UpdateVariationSale(int productId,int variationId, double salePrice, string dateOnSaleFrom, string dateOnSaleTo)
		{
			WooProduct result = null;
			try
			{
				StringBuilder request = new StringBuilder();
				request.Append("{");
				request.Append("\"sale_price\":\"" + salePrice.ToString(System.Globalization.CultureInfo.InvariantCulture) + "\",");
				request.Append("\"date_on_sale_from\":" + JsonQuote(dateOnSaleFrom) + ",");
				request.Append("\"date_on_sale_to\":" + JsonQuote(dateOnSaleTo) + ",");
				request.Append("\"on_sale\":\"" + true.ToString() + "\"");
				request.Append("}");
				var httpContent = new StringContent(request.ToString(), Encoding.UTF8, "application/json");
				string requestUrl = string.Empty;
				// Same body as UpdateProductSale, sent to one variation under its parent product.
				requestUrl = string.Format("/wp-json/wc/v3/products/{0}/variations/{1}?consumer_key={2}&consumer_secret={3}", productId, variationId, this.consumerKey, this.consumerSecret);
				HttpResponseMessage response = await this._client.PostAsync(requestUrl, httpContent);
				if (response.IsSuccessStatusCode)
				{
					string json = await response.Content.ReadAsStringAsync();
					result = JsonConvert.DeserializeObject<WooProduct>(json);
				}
				else
				{
					await response.Content.ReadAsStringAsync();
				}
			}
			catch (Exception)
			{

				throw;
			}
			return result;
		}
		/// <summary>
		/// Metodo para actualizar precios a variaciones en lote
		/// </summary>
		/// <param name="productId"></param>
		/// <param name="variations"></param>
		/// <returns></returns>
		public async Task<List<WooProduct>> UpdateVariationPriceBulk(int productId, List<WooProduct> variations)
		{
			List<WooProduct> result = new List<WooProduct>();

			try
			{
				StringBuilder request = new StringBuilder();
				request.Append("{ \"update\": [");
				for (int i = 0; i < variations.Count; i++)
				{
					WooProduct variation = variations[i];
					request.Append("{");
					// Each entry carries only the variation id and its escaped regular_price.
					request.Append("\"id\":\"" + variation.id + "\",");
					request.Append("\"regular_price\":" + JsonQuote(variation.regular_price));
					request.Append("}");
					if (i < variations.Count - 1)
					{
						request.Append(",");
					}
				}
				request.Append("]}");
				var httpContent = new StringContent(request.ToString(), Encoding.UTF8, "application/json");
				string requestUrl = string.Empty;
				requestUrl = string.Format("/wp-json/wc/v3/products/{0}/variations/batch?consumer_key={1}&consumer_secret={2}", productId, this.consumerKey, this.consumerSecret);
				HttpResponseMessage response = await this._client.PostAsync(requestUrl, httpContent);
				if (response.IsSuccessStatusCode)
				{
					string json = await response.Content.ReadAsStringAsync();
					JObject jsonObj = JsonConvert.DeserializeObject<JObject>(json);
					if (jsonObj["update"] != null)
					{
						// Only the "update" array is mapped back; failures return an empty list
						// and exceptions are rethrown, unlike the stock batch.
						result = JsonConvert.DeserializeObject<List<WooProduct>>(jsonObj["update"].ToString());
					}
				}
				else
				{
					await response.Content.ReadAsStringAsync();
				}
			}
			catch (Exception)
			{
				throw;
			}
			return result;
		}



		public async Task<WooProductBatchResult> CreateVariationBulk(int id, List<WooProduct> variations, int httpTimeout = 10)
		{
			WooProductBatchResult result = new WooProductBatchResult();
			try
			{
				StringBuilder request = new StringBuilder();
				request.Append("{ \"create\": [");
				for (int i = 0; i < variations.Count; i++)
				{
					WooProduct variation = variations[i];
					request.Append("{");
					// Each variation sends price, quantity, manage_stock, sku and status, with
					// null strings becoming "" through JsonQuote.
					request.Append("\"regular_price\":" + JsonQuote(variation.regular_price) + ",");
					request.Append("\"stock_quantity\":\"" + variation.stock_quantity + "\",");
					request.Append("\"manage_stock\":\"" + variation.manage_stock.ToString() + "\",");
					request.Append("\"sku\":" + JsonQuote(variation.sku) + ",");
					request.Append("\"status\":" + JsonQuote(variation.status) + ",");
					request.Append("\"attributes\":[");
					// attributes must be non-null; each entry pairs an attribute id with the
					// chosen option, e.g. {"id":"3","option":"Red"}.
					for (int j = 0; j < variation.attributes.Length; j++)
					{
						request.Append("{\"id\":\"" + variation.attributes[j].id + "\",");
						request.Append("\"option\":" + JsonQuote(variation.attributes[j].option) + "}");
						if (j < variation.attributes.Length - 1)
						{
							request.Append(",");
						}
					}
					request.Append("]");
					request.Append("}");
					if (i < variations.Count - 1)
					{
						request.Append(",");
					}
				}
				request.Append("]}");
				var httpContent = new StringContent(request.ToString(), Encoding.UTF8, "application/json");
				string requestUrl = string.Empty;
				requestUrl = string.Format("/wp-json/wc/v3/products/{0}/variations/batch?consumer_key={1}&consumer_secret={2}", id, this.consumerKey, this.consumerSecret);
				var httpClient = new HttpClient();
				httpClient.BaseAddress = new Uri(url);
				httpClient.DefaultRequestHeaders.Accept.Clear();
				httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
				httpClient.Timeout = TimeSpan.FromMinutes(httpTimeout);
				HttpResponseMessage response = await httpClient.PostAsync(requestUrl, httpContent);
				if (response.IsSuccessStatusCode)
				{
					string json = await response.Content.ReadAsStringAsync();
					JObject jsonObj = JsonConvert.DeserializeObject<JObject>(json);
					if (jsonObj["create"] != null)
					{
						// Created variations are read from the reply's "create" array.
						result.WooProducts = JsonConvert.DeserializeObject<List<WooProduct>>(jsonObj["create"].ToString());
					}
				}
				else
				{
					result.Error = new WooError();
					result.Error.code = response.StatusCode.ToString();
					result.Error.message = await response.Content.ReadAsStringAsync();
				}
			}
			catch (Exception ex)
			{
				result.Error = new WooError();
				result.Error.code = "Product Batch Create";
				result.Error.message = ex.Message;
			}
			return result;
		}
		/// <summary>
		/// Metodo para crear variaciones a productos existentes
		/// </summary>
		/// <param name="productId"></param>
		/// <param name="variation"></param>
		/// <returns></returns>
		public async Task<WooProduct> CreateVariation(int productId, WooProduct variation)
		{
			WooProduct result = null;
			try
			{
				StringBuilder request = new StringBuilder();
				request.Append("{");
				request.Append("\"regular_price\":" + JsonQuote(variation.regular_price) + ",");
				request.Append("\"stock_quantity\":\"" + variation.stock_quantity + "\",");
				request.Append("\"manage_stock\":\"" + variation.manage_stock.ToString() + "\",");
				request.Append("\"sku\":" + JsonQuote(variation.sku) + ",");
				request.Append("\"status\":" + JsonQuote(variation.status) + ",");
				request.Append("\"attributes\":[");
				// Same attribute id and option pairs as the batch version, for a single variation
				// posted to the variations endpoint.
				for (int i = 0; i < variation.attributes.Length; i++)
				{
					request.Append("{\"id\":\"" + variation.attributes[i].id + "\",");
					request.Append("\"option\":" + JsonQuote(variation.attributes[i].option) + "}");
					if (i < variation.attributes.Length - 1)
					{
						request.Append(",");
					}
				}
				request.Append("]");
				request.Append("}");
				var httpContent = new StringContent(request.ToString(), Encoding.UTF8, "application/json");
				string requestUrl = string.Empty;
				requestUrl = string.Format("/wp-json/wc/v3/products/{0}/variations?consumer_key={1}&consumer_secret={2}", productId, this.consumerKey, this.consumerSecret);
				HttpResponseMessage response = await this._client.PostAsync(requestUrl, httpContent);
				if (response.IsSuccessStatusCode)
				{
					string json = await response.Content.ReadAsStringAsync();
					result = JsonConvert.DeserializeObject<WooProduct>(json);
				}
				else
				{
					await response.Content.ReadAsStringAsync();
				}
			}
			catch (Exception)
			{

				throw;
			}
			return result;
		}
		/// <summary>
		/// Metodo para crear una categoria de producto en woocommerce
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public async Task<WooCategory> CreateCategory(string name)
		{
			WooCategory result = null;
			try
			{
				StringBuilder request = new StringBuilder();
				request.Append("{");
				// Only the escaped name is sent; the created category or null is returned.
				request.Append("\"name\":" + JsonQuote(name));
				request.Append("}");
				var httpContent = new StringContent(request.ToString(), Encoding.UTF8, "application/json");
				string requestUrl = string.Empty;
				requestUrl = string.Format("/wp-json/wc/v3/products/categories?consumer_key={0}&consumer_secret={1}", this.consumerKey, this.consumerSecret);
				HttpResponseMessage response = await this._client.PostAsync(requestUrl, httpContent);
				if (response.IsSuccessStatusCode)
				{
					string json = await response.Content.ReadAsStringAsync();
					result = JsonConvert.DeserializeObject<WooCategory>(json);
				}
				else
				{
					await response.Content.ReadAsStringAsync();
				}
			}

			catch (Exception)
			{

				throw;
			}
			return result;
		}
		public async Task<List<WooCategory>> CreateCategoryBulk(List<WooCategory> categories)
		{
			List<WooCategory> result = new List<WooCategory>();
			try
			{
				StringBuilder request = new StringBuilder();
				request.Append("{ \"create\": [");
				for (int i = 0; i < categories.Count; i++)
				{
					WooCategory category = categories[i];
					request.Append("{");
					// Each new category carries only its escaped name.
					request.Append("\"name\":" + JsonQuote(category.name));
					request.Append("}");
					if (i < categories.Count - 1)
					{
						request.Append(",");
					}
				}
				request.Append("]}");
                string requestUrl = string.Empty;
                var httpContent = new StringContent(request.ToString(), Encoding.UTF8, "application/json");
                // For an http base address the key and secret go as a Basic authorization header
                // on the shared client and the path has no query credentials; for https they go in
                // the query string.
                if (_client.BaseAddress.ToString().StartsWith("http://"))
                {
                    var authToken = Encoding.ASCII.GetBytes(string.Format("{0}:{1}", this.consumerKey, this.consumerSecret));

                    // This header stays on _client, so every later request from this instance also
                    // carries it.
                    _client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", Convert.ToBase64String(authToken));
                    requestUrl = "/wp-json/wc/v3/products/categories/batch";
                }
                else if (_client.BaseAddress.ToString().StartsWith("https://"))
                {
                    requestUrl = string.Format("/wp-json/wc/v3/products/categories/batch?consumer_key={0}&consumer_secret={1}", this.consumerKey, this.consumerSecret);
                }
                HttpResponseMessage response = await this._client.PostAsync(requestUrl, httpContent);
				if (response.IsSuccessStatusCode)
				{
					string json = await response.Content.ReadAsStringAsync();
					JObject jsonObj = JsonConvert.DeserializeObject<JObject>(json);
					// Created categories are read from the reply's "create" array; a non-success
					// status returns the empty list.
					if (jsonObj["create"] != null)
					{
						result = JsonConvert.DeserializeObject<List<WooCategory>>(jsonObj["create"].ToString());
					}
				}
				else
				{
					await response.Content.ReadAsStringAsync();
				}
			}

			catch (Exception)
			{

				throw;
			}
			return result;
		}
		/// <summary>
		/// Metodo para crear webhook en woocommerce
		/// </summary>
		/// <param name="name"></param>
		/// <param name="topic"></param>
		/// <param name="delivery_url"></param>
		/// <returns></returns>
		public async Task<WooWebhook> CreateWebhook(string name, string topic, string delivery_url)
		{
			WooWebhook result = null;
			try
			{
				StringBuilder request = new StringBuilder();
				request.Append("{");
				// Name, topic and delivery URL are each escaped; the created webhook is returned,
				// or null on a non-success status.
				request.Append("\"name\":" + JsonQuote(name) + ",");
				request.Append("\"topic\":" + JsonQuote(topic) + ",");
				request.Append("\"delivery_url\":" + JsonQuote(delivery_url));
				request.Append("}");
				var httpContent = new StringContent(request.ToString(), Encoding.UTF8, "application/json");
				string requestUrl = string.Empty;
				requestUrl = string.Format("/wp-json/wc/v3/webhooks?consumer_key={0}&consumer_secret={1}", this.consumerKey, this.consumerSecret);
				HttpResponseMessage response = await this._client.PostAsync(requestUrl, httpContent);
				if (response.IsSuccessStatusCode)
				{
					string json = await response.Content.ReadAsStringAsync();
					result = JsonConvert.DeserializeObject<WooWebhook>(json);
				}
				else
				{
					await response.Content.ReadAsStringAsync();
				}
			}

			catch (Exception)
			{

				throw;
			}
			return result;
		}
	}

}
