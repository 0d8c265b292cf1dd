/*
 * Declares an in-app purchase service: callers start and stop processing, validate product ids,
 * read validated products, and start, restore and finalize transactions. They learn outcomes
 * through events for transaction start, deferral, completion, failure, cancellation and restore,
 * and for product validation and restore progress.
 */
using System;
using System.Collections;
using System.Collections.Generic;

// ReSharper disable once CheckNamespace

namespace Zenmetor.IAP
{
	public interface IIAP
	{
		/// <summary>
		/// The completed and restored events share one four-argument shape, so one handler method
		/// can subscribe to both.
		/// </summary>
		event Action<string, int, string, string> onTransactionCompleted;
		event Action<string, string, int> onTransactionFailed;
		event Action<string> onTransactionCancelled;
		event Action<string, int, string, string> onTransactionRestored;

		event Action<string> onTransactionStarted;
		event Action<string> onTransactionDeferred;
		
		event Action<bool> onProductsValidated;
		event Action<string, int> onProductsValidationFailed;

		event Action onFinishedRestoring;
		event Action<string, int> onFinishedRestoringWithError; // message, code

		event Action<string[]> onStartedProductsValidation;
		event Action onStartedRestoring;


		void StartProcessing ();
		void StopProcessing ();
		void ValidateProducts (string[] products);

		IEnumerable<IIAPProduct> GetValidatedProducts ();
		int GetValidatedProductsCount ();
		IIAPProduct GetValidatedProduct (string productId);

		void StartTransaction (string product);
		void StartTransaction (string product, int quantity);

		void RestoreCompletedTransactions ();
		void FinalizeTransaction (string transactionID);

		bool IsEnabled ();
	}
}
