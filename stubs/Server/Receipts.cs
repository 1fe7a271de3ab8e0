// Stand-in for the receipt checks (store verifyReceipt, iapverify, partners/itunes): every receipt is unpaid.
using System.Text.Json.Nodes;

namespace Server
{
	public static class Receipts
	{
		public static Response Check(Request req)
		{
			JsonObject body = null;
			try { body = JsonNode.Parse(req.Text) as JsonObject; } catch (System.Text.Json.JsonException) { }
			// The store's own check answers a status (21002: no receipt data, 21003: receipt not authenticated);
			// the partner checks answer an error object where the app reads a user.
			if (req.Path == "/verifyReceipt")
				return Response.Json(200, new JsonObject { ["status"] = string.IsNullOrEmpty((string)body?["receipt-data"]) ? 21002 : 21003 }.ToJsonString());
			var product = body?["productId"] ?? body?["product_id"];
			return Response.Json(402, new JsonObject { ["errors"] = new JsonObject { ["receipt"] = "No paid purchase of product " + product } }.ToJsonString());
		}
	}
}
