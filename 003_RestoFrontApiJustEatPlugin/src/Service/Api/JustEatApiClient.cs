/*
 * Calls the courier service synchronously. Each public method goes through Send, which takes a
 * bearer token from AccessToken, sends the JSON body if there is one, and parses the reply into
 * the method's result type. The token is shared by every caller of this singleton and is renewed
 * under a lock. Every failure reaches the caller as an InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Newtonsoft.Json;
using Resto.Front.Api.JustEatPlugin.Extension;
using Resto.Front.Api.JustEatPlugin.Interfaces;
using Resto.Front.Api.JustEatPlugin.Model;
using Resto.Front.Api.JustEatPlugin.Model.CancelADelivery;
using Resto.Front.Api.JustEatPlugin.Model.CheckDelivery;
using Resto.Front.Api.JustEatPlugin.Model.Deliver;
using Resto.Front.Api.JustEatPlugin.Model.EstimateDelivery;
using Resto.Front.Api.JustEatPlugin.Model.EstimateDelivery.Result;
using Resto.Front.Api.JustEatPlugin.Model.Points;
using Resto.Front.Api.JustEatPlugin.Resources;

namespace Resto.Front.Api.JustEatPlugin.Service.Api
{
	/// <summary>
	/// The courier service's HTTP API: a client-credentials token from URLAuthentication, kept until
	/// it expires, then bearer requests under URLAPI. Failures throw with their Language text.
	/// </summary>
	class JustEatApiClient
	{
		/// <summary>
		/// One HttpClient serves every instance, so connections are reused. No timeout is set, so
		/// the HttpClient default applies to each call.
		/// </summary>
		private static readonly HttpClient http = new HttpClient();
		private readonly ISettingsService settings;
		private readonly object tokenLock = new object();
		private Token token;
		private DateTime tokenExpires;

		public JustEatApiClient(ISettingsService settings)
		{
			this.settings = settings;
		}

		public Point GetCollectPoints() => Send<Point>(HttpMethod.Get, "/collect-points", null);

		public EstimateDeliveryResult Estimate(Estimate estimate) => Send<EstimateDeliveryResult>(HttpMethod.Post, "/estimates", estimate);

		public DeliveryResult Deliver(DeliverySend delivery) => Send<DeliveryResult>(HttpMethod.Post, "/deliveries", delivery);

		public DeliveryStatus GetStatus(string requestId) => Send<DeliveryStatus>(HttpMethod.Get, "/deliveries/" + requestId, null);

		public CancelDeliveryResult Cancel(CancelDelivery cancel) => Send<CancelDeliveryResult>(HttpMethod.Post, "/deliveries/cancel", cancel);

		private string AccessToken()
		{
			lock (tokenLock)
			{
				// A token is fetched on first use and again once its stored expiry passes. With
				// ExpiresIn 3600, a token fetched at 12:00 UTC is renewed on the first call from
				// 13:00.
				if (token == null || DateTime.UtcNow >= tokenExpires)
				{
					var form = new FormUrlEncodedContent(new Dictionary<string, string>
					{
						["grant_type"] = "client_credentials",
						["client_id"] = settings.ClientId,
						["client_secret"] = settings.ClientSecret
					});
					try
					{
						var reply = http.PostAsync(settings.URLAuthentication, form).GetAwaiter().GetResult();
						// A non-success status, or a body that does not parse as Token, throws
						// with the numeric status; the catch below rewraps it with
						// FailedRenewToken.
						if (!reply.IsSuccessStatusCode || !reply.Content.ReadAsStringAsync().GetAwaiter().GetResult().TryParseJson(out token, out _))
							throw new InvalidOperationException(((int)reply.StatusCode).ToString());
					}
					catch (Exception ex)
					{
						// Clearing the token makes the next call fetch a new one instead of
						// reusing a partly parsed one.
						token = null;
						throw new InvalidOperationException($"{Language.FailedRenewToken} {ex.Message}", ex);
					}
					tokenExpires = DateTime.UtcNow.AddSeconds(token.ExpiresIn);
				}
				return token.AccessToken;
			}
		}

		private T Send<T>(HttpMethod method, string path, object body)
		{
			// Trailing slashes on URLAPI are trimmed, so a base ending in "/v1/" plus "/estimates"
			// gives "/v1/estimates".
			var request = new HttpRequestMessage(method, settings.URLAPI.TrimEnd('/') + path);
			// The token is taken before sending, so a failed renewal throws FailedRenewToken
			// rather than ErrorGettingResponse.
			request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", AccessToken());
			if (body != null)
				request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");

			string text;
			try
			{
				var reply = http.SendAsync(request).GetAwaiter().GetResult();
				text = reply.Content.ReadAsStringAsync().GetAwaiter().GetResult();
				// An error reply carries its status and body in the message, which is then wrapped
				// with ErrorGettingResponse.
				if (!reply.IsSuccessStatusCode)
					throw new HttpRequestException($"{(int)reply.StatusCode} {text}");
			}
			catch (Exception ex)
			{
				throw new InvalidOperationException($"{Language.ErrorGettingResponse} {ex.Message}", ex);
			}

			// A success reply whose body does not parse as T throws with the parser's error text.
			if (!text.TryParseJson(out T result, out var error))
				throw new InvalidOperationException($"{Language.ErrorTryParseResponse} {error}");
			return result;
		}
	}
}
